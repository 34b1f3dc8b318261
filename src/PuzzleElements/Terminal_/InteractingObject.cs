/*
 * Holds at most one current interactable, set and cleared from outside, and forwards Interact to
 * it. With none set, Interact does nothing.
 */
using UnityEngine;

namespace PuzzleElements.Terminal_
{
    public class InteractingObject : MonoBehaviour
    {
        private IInteractable _interactable;

        public void SetInteractable(IInteractable interactable)
        {
            _interactable = interactable;
        }

        public void ResetInteractable()
        {
            _interactable = null;
        }

        [ContextMenu("interact")]
        public void Interact()
        {
            _interactable?.OnInteract();
        }
    }
}
