/*
 * Static wrapper that forwards a message to Unity's console log.
 */
using UnityEngine;

namespace DebugStuff
{
    public class ConsoleLogger : MonoBehaviour
    {
        public static void Log(string message)
        {
            Debug.Log(message);
        }
    }
}
