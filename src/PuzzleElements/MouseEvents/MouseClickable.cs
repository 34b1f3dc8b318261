using UnityEngine;
using UnityEngine.Events;

namespace PuzzleElements.MouseEvents
{
    // CAUTION: For mouse events to work, the mesh renderer needs a collider attached to it.
    public class MouseClickable : MonoBehaviour
    {
        [SerializeField] private UnityEvent onClicked;

        private void OnMouseDown()
        {
            onClicked?.Invoke();
        }
    }
}
