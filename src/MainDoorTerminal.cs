/*
 * Moves the door forward along its path when the terminal's "password" entry exactly matches the
 * stored string; a missing key or a mismatch does nothing.
 */
using System.Collections.Generic;
using PuzzleElements.MovingObjects;
using UnityEngine;

public class MainDoorTerminal : MonoBehaviour
{
    [SerializeField] private PathFollow doorFollow;
    [SerializeField] private string password;

    public void DoorOpen(Dictionary<string, string> dictionary)
    {
        if(dictionary.TryGetValue("password", out var result))
            if (result == password)
            {
                doorFollow.MoveForwards();
            }
    }
}
