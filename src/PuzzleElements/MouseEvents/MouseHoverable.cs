/*
 * Forwards Unity's mouse enter and exit callbacks on this object's collider to two
 * inspector-assigned events for hover start and hover end.
 */
using UnityEngine;
using UnityEngine.Events;

namespace PuzzleElements.MouseEvents
{
    public class MouseHoverable : MonoBehaviour
    {
        [SerializeField] private UnityEvent onStartHover;
        [SerializeField] private UnityEvent onEndHover;

        private void OnMouseEnter()
        {
            onStartHover?.Invoke();
        }

        private void OnMouseExit()
        {
            onEndHover?.Invoke();
        }
    }
}
