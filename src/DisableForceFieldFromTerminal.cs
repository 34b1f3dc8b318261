/*
 * Starts the force field dissolve when the terminal's "enter password" entry matches a listed
 * password.
 */
using System.Collections.Generic;
using UnityEngine;



public class DisableForceFieldFromTerminal : MonoBehaviour
{
    [SerializeField] private DesAlfObject desAlfObject;
    [SerializeField] private string[] password;

    public void DisableObject(Dictionary<string, string> dictionary)
    {
        foreach (var pass in password)
        {
            if(dictionary.TryGetValue("enter password", out var result))
                if(result == pass.ToLower())
                    desAlfObject.StartDissolve();
        }
    }
}
