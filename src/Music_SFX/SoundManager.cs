/*
 * Singleton that plays one-shot FMOD events, either at a given position or at the main camera
 * position cached in Awake. Its fixed events cover the text bubble appearing and disappearing, the
 * shield dissolve and shieldResAlf sounds, and jump and land sounds at a given position. It
 * subscribes to text bubble changes on the first TextBubble it finds.
 */
using FMOD.Studio;
using FMODUnity;
using Unity.VisualScripting;
using UnityEngine;

namespace Music_SFX
{
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager Instance;
        
        [Header("Text Bubble")]
        [SerializeField] private EventReference textBubbleAppearSound;
        [SerializeField] private EventReference textBubbleDisappearSound;
        [Header("Force Field")]
        [SerializeField] private EventReference shieldDissolveSound;
        [SerializeField] private EventReference shieldResAlfSound;
        [Header("Player Sounds")]
        [SerializeField] private EventReference jumpSFX;
        [SerializeField] private EventReference landSFX;


        private Transform _camera;
    
        private void Awake()
        {
            // A duplicate is not destroyed; it just skips caching the camera and subscribing,
            // while calls still go through Instance.
            if (Instance != null) return;
            Instance = this;
            _camera = Camera.main.transform;
            SubToEvents();
        }

        public EventInstance PlayFMODEventAtLocation(EventReference eventReference, Vector3 location)
        {
            var instance = RuntimeManager.CreateInstance(eventReference);
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(location));
            instance.start();
            // Releasing right after start lets FMOD free the instance once it finishes playing.
            // The returned handle can still stop it while it plays, as DialogueManager does.
            instance.release();
            return instance;
        }

        public EventInstance PlayFMODEvent(EventReference eventReference)
        {
            return PlayFMODEventAtLocation(eventReference, _camera.position);
        }

        private void SubToEvents()
        {
            var textBubble = FindFirstObjectByType<TextBubble>();
            if (!textBubble.IsUnityNull())
            {
                textBubble.onTextBoxChanged.AddListener(PlayTextBubbleSound);
            }
        }

        private void PlayTextBubbleSound(bool doesAppear)
        {
            PlayFMODEvent( doesAppear? textBubbleAppearSound : textBubbleDisappearSound);
        }
        
        public void PlayShieldSound(bool doesDissolve)
        {
            PlayFMODEvent( doesDissolve? shieldDissolveSound : shieldResAlfSound);
        }

        public void PlayJumpSFX(Vector3 position)
        {
            PlayFMODEventAtLocation(jumpSFX, position);
        }
        
        public void PlayLandSFX(Vector3 position)
        {
            PlayFMODEventAtLocation(landSFX, position);
        }

    }
}
