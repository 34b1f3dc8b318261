/*
 * Watches the attached Rigidbody's velocity and raises separate start and stop events for
 * horizontal (x or z) and vertical (y) motion. Update samples the velocity once per frame and
 * compares each axis group against a fixed threshold and a stored flag. Each event therefore fires
 * only when the state changes, not on every frame while moving.
 */
using UnityEngine;
using UnityEngine.Events;

namespace CharacterControler
{
    [RequireComponent(typeof(Rigidbody))]
    public class CheckVelocity : MonoBehaviour
    {
        private Rigidbody _rigidbody;

        /// <summary>
        /// Sampled once per Update, so the horizontal and vertical checks read the same velocity.
        /// </summary>
        private Vector3 _currentVelocity;

        [Header("Events")]
        [SerializeField] private UnityEvent onStartMovingHorizontally;
        [SerializeField] private UnityEvent onStopMovingHorizontally;
        [SerializeField] private UnityEvent onStartMovingVertically;
        [SerializeField] private UnityEvent onStopMovingVertically;

        /// <summary>
        /// Last reported state per axis group. Start and stop events fire only when the current
        /// check disagrees with these flags.
        /// </summary>
        private bool _isCurrentlyMovingH;
        private bool _isCurrentlyMovingV;

        /// <summary>
        /// A velocity component must exceed this magnitude in units per second to count, so jitter
        /// near zero is ignored. For example, x = 0.15 and z = -0.1 is treated as not moving
        /// horizontally.
        /// </summary>
        private const float Threshold = 0.2f;

        private void Awake()
        {
            _rigidbody = GetComponent<Rigidbody>();
        }

        private void Update()
        {
            _currentVelocity = _rigidbody.velocity;

            // Horizontal
            if (IsMovingHorizontallyNow() && !_isCurrentlyMovingH)
            {
                // Started moving
                onStartMovingHorizontally?.Invoke();
                _isCurrentlyMovingH = true;
            }

            if (!IsMovingHorizontallyNow() && _isCurrentlyMovingH)
            {
                // Stopped moving
                onStopMovingHorizontally?.Invoke();
                _isCurrentlyMovingH = false;
            }

            // Vertical
            if (IsMovingVerticallyNow() && !_isCurrentlyMovingV)
            {
                // Started moving
                onStartMovingVertically?.Invoke();
                _isCurrentlyMovingV = true;
            }

            if (!IsMovingVerticallyNow() && _isCurrentlyMovingV)
            {
                // Stopped moving
                onStopMovingVertically?.Invoke();
                _isCurrentlyMovingV = false;
            }
        }

        private bool IsMovingHorizontallyNow()
        {
            // Each horizontal component is tested on its own, not the combined speed. Diagonal
            // motion at 0.15 on both x and z (about 0.21 overall) still counts as stopped.
            return _currentVelocity.x > Threshold || 
                   _currentVelocity.x < -Threshold || 
                   _currentVelocity.z > Threshold || 
                   _currentVelocity.z < -Threshold;
        }

        private bool IsMovingVerticallyNow()
        {
            return _currentVelocity.y > Threshold || 
                   _currentVelocity.y < -Threshold;
        }
    }
}
