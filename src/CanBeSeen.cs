/*
 * Keeps a flag set from outside; when it is true, any seen callback starts the eye fade, whatever
 * value the callback passes.
 */
using GameOver;
using UnityEngine;

public class CanBeSeen : MonoBehaviour
{
    [SerializeField] private EyeFade eyefade;

    private bool canBeSeen;

    public void SetCanBeSeen(bool value)
    {
        canBeSeen = value;
    }


    public void ResetIfCanBeSeen(bool seen)
    {
        if(canBeSeen)
            eyefade.FadeToEye();    
    }
}
