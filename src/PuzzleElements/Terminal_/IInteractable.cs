/*
 * Contract for objects that respond to an interaction through one parameterless callback.
 */
namespace PuzzleElements.Terminal_
{
    public interface IInteractable
    {
        public void OnInteract();
    }
}
