/*
 * Singleton that shows dialogue in a text bubble and fades it out after a delay. The VoiceLine
 * overload also starts the face animation and stops any earlier FMOD voice instance before playing
 * the new one through SoundManager. It also cancels pending close coroutines, so an earlier line
 * cannot fade the new one out early. The string overload and RemoveTextBubble start a close
 * coroutine without cancelling any others.
 */
using System.Collections;
using FMOD.Studio;
using Unity.VisualScripting;
using UnityEngine;

namespace Dialogues
{
    public class DialogueManager : MonoBehaviour
    {
        public static DialogueManager Instance;
        
        [Header("Dialogue Handling")]
        [SerializeField] private TextBubble textBubble;
        [SerializeField] private AnimateFace animateFace;

        private const float DurationPadding = 0.8f;
        private const float DefaultDuration = 1f;

        private EventInstance _currentlyPlayingInstance;
    
        private void Awake()
        {
            // A second manager destroys its own object, so the first one stays as Instance.
            if (Instance)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
        }

        public void ShowDialogueLine(string line)
        {
            textBubble.SaySomething(line, DefaultDuration);
            StartCoroutine(nameof(CloseAfter), DefaultDuration + DurationPadding);
        }
    

        public void ShowDialogueLine(VoiceLine line)
        {
            textBubble.SaySomething(line.text, DefaultDuration);
            AnimateRobotFace(line.timeAlive);
            
            if (!_currentlyPlayingInstance.IsUnityNull())
            {
                _currentlyPlayingInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            }
            _currentlyPlayingInstance = Music_SFX.SoundManager.Instance.PlayFMODEvent(line.fmodEvent);
            
            StopAllCoroutines();
            StartCoroutine(nameof(CloseAfter), line.timeAlive);
        }

        private void AnimateRobotFace(float talkTime)
        {
            // Subtracts 0.2 s so the face stops slightly before the voice. For example, 3 s gives
            // 2.8 s, and 0.1 s gives -0.1, which clamps to 0.
            var timeToUse = Mathf.Clamp(talkTime - 0.2f, 0f, talkTime);
            if (timeToUse > 1000f) // prevent invalid audio lengths
            {
                timeToUse = 5f;
            }
            animateFace.talkLengthInSeconds = timeToUse;
            animateFace.StartTalking();
        }
    
        public void RemoveTextBubble()
        {
            StartCoroutine(nameof(CloseAfter), 0);
        }

        private IEnumerator CloseAfter(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            textBubble.FadeOutText();
        }

    }
}
