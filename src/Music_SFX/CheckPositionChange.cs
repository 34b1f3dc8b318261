/*
 * Polls the transform's position on a fixed interval instead of every frame, and raises events
 * when horizontal (x or z) or vertical (y) movement starts or stops. Awake seeds the current
 * coordinates and schedules CheckDifference. Each check moves the current values into the previous
 * ones, reads the new position and compares each axis with Mathf.Approximately. One boolean per
 * axis group records the reported state, so each event fires once per transition.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Music_SFX
{
    public class CheckPositionChange : MonoBehaviour
    {
        /// <summary>
        /// Read only once in Awake when the repeating call is scheduled, so changing it later at
        /// runtime has no effect.
        /// </summary>
        [SerializeField] private float checkIntervallSeconds = 0.1f;
        
        public UnityEvent onMovingVertically;
        public UnityEvent onMovingHorizontally;
        public UnityEvent onStoppedMovingVertically;
        public UnityEvent onStoppedMovingHorizontally;

        private float _currentXValue;
        private float _currentYValue;
        private float _currentZValue;

        private float _previousXValue;
        private float _previousYValue;
        private float _previousZValue;

        private bool _currentlyMovingHorizontally;
        private bool _currentlyMovingVertically;

        private void Awake()
        {
            var position = transform.position;
            
            // Set initial position so that CheckDifference don't change changes.
            // I.e., at the start of the game it will be in the first check defined to have moved, which it has not.
            _currentXValue = position.x;
            _currentYValue = position.y;
            _currentZValue = position.z;
            
            // The first check runs half a second after Awake, then once every interval. Movement
            // is judged per interval, so an object that moves and returns to the same spot between
            // two checks counts as not moving.
            InvokeRepeating(nameof(CheckDifference), 0.5f, checkIntervallSeconds);
        }

        private void CheckDifference()
        {
            var position = transform.position;

            _previousXValue = _currentXValue;
            _currentXValue = position.x;

            _previousYValue = _currentYValue;
            _currentYValue = position.y;

            _previousZValue = _currentZValue;
            _currentZValue = position.z;

            if (!_currentlyMovingHorizontally && XorZChanged())
            {
                _currentlyMovingHorizontally = true;
                onMovingHorizontally?.Invoke();
            }

            else if (_currentlyMovingHorizontally && !XorZChanged())
            {
                _currentlyMovingHorizontally = false;
                onStoppedMovingHorizontally?.Invoke();
            }

            if (!_currentlyMovingVertically && YChanged())
            {
                _currentlyMovingVertically = true;
                onMovingVertically?.Invoke();
            }
            else if (_currentlyMovingVertically && !YChanged())
            {
                _currentlyMovingVertically = false;
                onStoppedMovingVertically?.Invoke();
            }
        }

        private bool YChanged()
        {
            // Any difference beyond floating-point tolerance counts, with no minimum distance. A
            // 0.001 shift between two checks already reports vertical movement.
            return !Mathf.Approximately(_currentYValue, _previousYValue);
        }

        private bool XorZChanged()
        {
            return !Mathf.Approximately(_currentXValue, _previousXValue) || !Mathf.Approximately(_currentZValue, _previousZValue);
        }
    }
}
