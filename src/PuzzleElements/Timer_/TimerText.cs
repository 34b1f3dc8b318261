/*
 * Shows a countdown value on a TextMeshPro label. The label is hidden at start and shown once a
 * nonzero time arrives. It turns red at one second or less and is hidden again at zero or below,
 * which also restores its original color.
 */
using TMPro;
using UnityEngine;

namespace PuzzleElements.Timer_
{
    public class TimerText : MonoBehaviour
    {
        [SerializeField] private TMP_Text timerText;

        private Color _originalColor;
        private bool _textIsVisible;
        
        private void Awake()
        {
            _originalColor = timerText.color;
            HideText();
        }

        public void UpdateTime(float time)
        {
            // Two decimals, so 3.14159 shows as 3.14.
            timerText.text = time.ToString("F2");

            if (!_textIsVisible && time != 0)
            {
                ShowText();
            }

            if (time <= 1f)
            {
                timerText.color = Color.red;
            }
            
            if (time <= 0)
            {
                HideText();
            }
        }

        /// <summary>
        /// Formats whole seconds as minutes and seconds, each padded to two digits. For example,
        /// 125 splits into 2 and 5 and is shown as 02:05.
        /// </summary>
        private static string GetTextForTime(int time)
        {
            // time does not contain hour
            int minutes = time / 60;
            int seconds = time % 60;

            string min = minutes.ToString();
            string sec = seconds.ToString();

            if (min.Length == 1)
            {
                min = "0" + min;
            }
            
            if (sec.Length == 1)
            {
                sec = "0" + sec;
            }

            return min + ":" + sec;
        }

        private void HideText()
        {
            timerText.enabled = false;
            _textIsVisible = false;
            timerText.color = _originalColor;
        }

        private void ShowText()
        {
            timerText.enabled = true;
            _textIsVisible = true;
        }
    }
}
