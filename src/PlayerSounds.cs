/*
 * Plays FMOD events at the player's position through the SoundManager singleton; the push,
 * footstep and jump methods each forward one assigned EventReference.
 */
using FMODUnity;
using UnityEngine;

public class PlayerSounds : MonoBehaviour
{
    [SerializeField] private EventReference landSFX;
    [SerializeField] private EventReference jumpSFX;
    [SerializeField] private EventReference pushBoxSFX;
    [SerializeField] private EventReference stepSFX;
    
    public void PlayLandSFX()
    {
    }
    
    public void PlayPushSFX()
    {
       PlaySFXFromEvent(pushBoxSFX);
    }
    
    public void PlayFootstepSFX()
    {
        PlaySFXFromEvent(stepSFX);
    }
    
    public void PlayJumpSFX()
    {
        PlaySFXFromEvent(jumpSFX);
    }

    private void PlaySFXFromEvent(EventReference sfxEvent)
    {
        // The position is read at call time, so each sound plays where the player is at that
        // moment.
        Music_SFX.SoundManager.Instance.PlayFMODEventAtLocation(sfxEvent, transform.position);
    }
}
