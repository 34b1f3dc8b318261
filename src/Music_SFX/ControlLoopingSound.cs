/*
 * Owns one FMOD event instance placed at this object's position. It is started at once but held
 * paused, so ResumePlaying and PausePlaying toggle it without restarting, and OnDestroy stops and
 * releases it.
 */
using FMOD.Studio;
using UnityEngine;

namespace Music_SFX
{
    public class ControlLoopingSound : MonoBehaviour
    {
        [SerializeField] private FMODUnity.EventReference loopingEvent;
        
        private EventInstance _instance;

        private void Awake()
        {
            _instance = FMODUnity.RuntimeManager.CreateInstance(loopingEvent);
            _instance.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject));
            _instance.start();
            // Started before pausing, so a later resume continues the event without needing a
            // separate start call.
            _instance.setPaused(true);
        }

        public void ResumePlaying()
        {
            _instance.setPaused(false);
        }

        public void PausePlaying()
        {
            _instance.setPaused(true);
        }

        private void OnDestroy()
        {
            // release lets FMOD free the instance once it stops, so it is stopped first.
            _instance.stop(STOP_MODE.IMMEDIATE);
            _instance.release();
        }
    }
}
