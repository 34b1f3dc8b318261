/*
 * Counts down from a configured number of seconds in a per-frame coroutine. It raises a start
 * event when started and an end event once the count drops below zero. Optionally, it pushes the
 * remaining time to a TimerText on the same object every frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace PuzzleElements.Timer_
{
    public class Timer : MonoBehaviour
    {
        [Header("Configuration")]
        [SerializeField] private float secondsUntilReset = 10;
        [SerializeField] private bool autoStart;
        [SerializeField] private bool showTimeRemaining;

        [Header("Events")]
        [SerializeField] private UnityEvent onTimerStart;
        [SerializeField] private UnityEvent onTimerEnd;

        private TimerText _timerText;
        private int timeInFullSeconds;

        private void Awake()
        {
            timeInFullSeconds = Mathf.RoundToInt(secondsUntilReset);
            
            if (showTimeRemaining)
            {
                _timerText = GetComponent<TimerText>();
            }
            
            if (autoStart)
            {
                StartTimer();
            }
        }

        [ContextMenu("start timer")]
        public void StartTimer()
        {
            // Cancels any running countdown, so calling StartTimer again starts over from the full
            // time instead of running two countdowns at once.
            StopAllCoroutines();
            StartCoroutine(nameof(Countdown));
            onTimerStart?.Invoke();
        }

        private void OnTimerElapsed()
        {
            onTimerEnd?.Invoke();
        }

        private IEnumerator Countdown()
        {
            float currentTime = secondsUntilReset;
            
            // Runs until the value turns negative, so a 10 second timer ends on the first frame
            // after 10 seconds, and the last value sent is slightly below zero.
            while (currentTime >= 0)
            {
                currentTime -= Time.deltaTime;

                if (showTimeRemaining)
                {
                    _timerText.UpdateTime(currentTime);
                }
                
                yield return null;
            }
            
            OnTimerElapsed();
        }
    }
}
