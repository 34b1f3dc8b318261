/*
 * Moves a transform along an ordered array of point transforms in a coroutine, either forwards
 * through rising indices or backwards through falling ones, pausing at the first and last points.
 * MoveForwards, MoveBack and MoveToggle set the direction flag and the target index, then restart
 * the Move coroutine. Move steps the object toward the target and, on arrival, asks GetNextTarget
 * for the following point.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace PuzzleElements.MovingObjects
{
    public class PathFollow : MonoBehaviour
    {
        [Header("Parameters")]
        [SerializeField] private Transform objectToMove;
        [SerializeField] private float speed = 0.01f;
        [SerializeField] private bool autoStart;
        [SerializeField] private bool loop;
        [SerializeField] private float pauseTimeAtEndPointsInSeconds;
        [SerializeField] private Transform[] points;

        [Header("Gizmo Lines")]
        [SerializeField] private Color lineColor = Color.green;

        [Header("Events")]
        [SerializeField] private UnityEvent onStartMoving;
        [Tooltip("Will only be called for non-looping objects")]
        [SerializeField] private UnityEvent onReachedEnd;
        [SerializeField] private UnityEvent onStopped;

        private const int MinimumNumberOfPoints = 2;
        private int _numberOfPoints;

        /// <summary>
        /// Starts true so the first MoveForwards call is accepted. Until the object has moved
        /// forwards once, MoveBack is ignored.
        /// </summary>
        private bool _currentlyMovingBackwards = true;
        private Transform _currentTarget;
        private int _currentTargetIndex;

        public float Speed
        {
            get => speed;
            set => speed = value;
        }

        private void Awake()
        {
            _numberOfPoints = points.Length;

            if (!PointsListIsValid())
            {
                Debug.LogWarning($"PathFollow of {name} has too few points. Requires at least 2.");
                // Returns before positioning or auto-starting, so with fewer than two points
                // nothing moves here.
                return;
            }

            if (objectToMove == null)
            {
                objectToMove = transform;
                Debug.LogWarning($"PathFollow of {name} has no objToMove assigned. Using self.");
            }

            // Places the object on point 0 while the target index is still 0, so the first
            // MoveForwards heads to point 1.
            objectToMove.transform.position = points[0].position;

            if (autoStart)
            {
                MoveForwards();
            }
        }

        private bool PointsListIsValid()
        {
            return _numberOfPoints >= MinimumNumberOfPoints;
        }

        [ContextMenu("move")]
        public void MoveForwards()
        {
            // If we are already moving forwards, ignore this
            if (!_currentlyMovingBackwards)
            {
                return;
            }

            StopAllCoroutines();

            onStartMoving?.Invoke();

            _currentlyMovingBackwards = false;

            // Advances with wrap-around; with 4 points, index 3 becomes 0.
            _currentTargetIndex++;
            _currentTargetIndex %= _numberOfPoints;

            StartCoroutine(nameof(Move));
        }

        [ContextMenu("move back")]
        public void MoveBack()
        {
            // If we are already moving backwards, ignore this
            if (_currentlyMovingBackwards)
            {
                return;
            }

            StopAllCoroutines();

            _currentTargetIndex = GetNextBackwardsIndex();

            _currentlyMovingBackwards = true;

            StartCoroutine(nameof(Move));
        }

        [ContextMenu("move toggle")]
        public void MoveToggle()
        {
            if (_currentlyMovingBackwards)
            {
                MoveForwards();
                return;
            }

            MoveBack();
        }

        private IEnumerator Move()
        {
            _currentTarget = points[_currentTargetIndex];

            // The loop ends only when GetNextTarget returns the point just reached, which happens
            // at the final point of a non-looping path. With loop set, the object keeps circling
            // and onReachedEnd is never raised.
            while (objectToMove.transform.position != _currentTarget.position)
            {
                objectToMove.transform.position = Vector3.MoveTowards(objectToMove.transform.position,
                    _currentTarget.position,
                    speed * Time.deltaTime);

                if (objectToMove.transform.position == _currentTarget.position)
                {
                    if (IsAtEndPoint())
                    {
                        // Pauses only when the point reached is index 0 or the last index, in
                        // either direction.
                        yield return new WaitForSeconds(pauseTimeAtEndPointsInSeconds);
                    }

                    _currentTarget = GetNextTarget();
                }

                yield return new WaitForFixedUpdate();
            }

            onReachedEnd?.Invoke();
        }

        private bool IsAtEndPoint()
        {
            return _currentTargetIndex == 0 || _currentTargetIndex == (points.Length - 1);
        }

        private Transform GetNextTarget()
        {
            if (ReachedEnd() && !loop)
            {
                // Handing back the same point makes the while condition false, which ends Move.
                return points[_currentTargetIndex];
            }

            // With loop on, going forwards from the last of 4 points leads to index 0, and going
            // backwards from 0 leads to index 3, so the path repeats.
            _currentTargetIndex = _currentlyMovingBackwards ? GetNextBackwardsIndex() : (_currentTargetIndex + 1) % _numberOfPoints;

            return points[_currentTargetIndex];
        }

        private bool ReachedEnd()
        {
            return ((!_currentlyMovingBackwards) && _currentTargetIndex == (_numberOfPoints - 1)) ||
                   (_currentlyMovingBackwards && _currentTargetIndex == 0);
        }

        /// <summary>
        /// With 4 points, index 2 gives 1 and index 0 gives 3.
        /// </summary>
        private int GetNextBackwardsIndex()
        {
            // Replacement for (i--) % max, because Negative shenanigans...

            if (_currentTargetIndex != 0)
            {
                return _currentTargetIndex - 1;
            }
            
            return _numberOfPoints - 1;
        }

        [ContextMenu("stop")]
        public void StopObject()
        {
            // Halts the coroutine but keeps the direction and target index. A later move in the
            // opposite direction resumes from there, while one in the same direction is ignored.
            StopAllCoroutines();
            onStopped?.Invoke();
        }

        [ContextMenu("reset")]
        public void ResetObject()
        {
            StopObject();
            objectToMove.transform.position = points[0].position;
            _currentlyMovingBackwards = true;
            _currentTargetIndex = 0;
        }

        /// <summary>
        /// Draws path of this object onto the screen as line between points.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (Application.isPlaying)
            {
                return;
            }
            
            Gizmos.color = lineColor;
            // Draws in edit mode only. Inner points are duplicated so DrawLineList pairs them into
            // consecutive segments, and a closing segment is added when loop is set.
            Gizmos.DrawLineList(points.GetPositions(true, loop));
            
        }
    }
}
