/*
 * Subscribes to an InteractableTrigger so that any collider with an InteractingObject in its
 * parent chain gets this terminal as its interactable on entering and loses it on leaving.
 * Interacting then opens the text window and plays a sound at the terminal's position.
 */
using Music_SFX;
using Text.txt;
using UnityEngine;

namespace PuzzleElements.Terminal_
{
    public class Terminal : MonoBehaviour, IInteractable
    {
        [SerializeField] private OutsideText outsideText;
        [SerializeField] private InteractableTrigger trigger;
        [SerializeField] private FMODUnity.EventReference soundToPlayWhenEntering;

        private void Awake()
        {
            // Subscribed in Awake, so the trigger must be assigned in the inspector by then.
            trigger.OnEnter += AddTerminalToInteractingObject;
            trigger.OnExit += RemoveTerminalFromInteractingObject;
        }

        public void OnInteract()
        {
            outsideText.Open();
            SoundManager.Instance.PlayFMODEventAtLocation(soundToPlayWhenEntering, transform.position);
        }

        private void AddTerminalToInteractingObject(Collider other)
        {
            InteractingObject interactingObject = other.GetComponentInParent<InteractingObject>();

            if (interactingObject != null)
            {
                interactingObject.SetInteractable(this);
            }
        }

        private void RemoveTerminalFromInteractingObject(Collider other)
        {
            InteractingObject interactingObject = other.GetComponentInParent<InteractingObject>();

            if (interactingObject != null)
            {
                // Clears whatever interactable the object holds, not only this terminal.
                interactingObject.ResetInteractable();
            }
        }
    }
}
