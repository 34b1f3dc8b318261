/*
 * Plays one configured FMOD event at the camera position through the shared sound manager.
 */
using FMODUnity;
using UnityEngine;

namespace Music_SFX
{
    public class SoundEmitter : MonoBehaviour
    {
        [SerializeField] private EventReference fmodEvent;

        [ContextMenu("play sound")]
        public void PlaySound()
        { 
            SoundManager.Instance.PlayFMODEvent(fmodEvent);
        }
    
    }
}
