/*
 * Makes this object an IInteractable terminal. When a collider belonging to an InteractingObject
 * enters the trigger, the terminal registers itself with that object, and the registration is
 * cleared on exit. Interacting opens the directory of each assigned delete component and skips
 * references that are null.
 */
using PuzzleElements.Terminal_;
using UnityEngine;

public class FinalTerminal : MonoBehaviour , IInteractable
{
    [SerializeField] private DeleteFile deleteFile;
    [SerializeField] private DeleteHiddenFile deleteHiddenFile;
    [SerializeField] private DeleteTrashFile deleteTrashFile;
    [SerializeField] private DeleteRunningFile deleteRunningFile;
    [SerializeField] private InteractableTrigger trigger;
    
    private void Awake()
    {
        // The trigger must be assigned before this object's Awake runs, since subscribing happens
        // here.
        trigger.OnEnter += AddTerminalToInteractingObject;
        trigger.OnExit += RemoveTerminalFromInteractingObject;
    }
    
    public void OnInteract()
    {
        deleteFile?.OpenDir();
        deleteHiddenFile?.OpenDir(); 
        deleteTrashFile?.OpenDir(); 
        deleteRunningFile?.OpenDir(); 
    }

    private void AddTerminalToInteractingObject(Collider other)
    {
        // GetComponentInParent also checks the collider's own object, so colliders on the player
        // or on its children both count.
        var interactingObject = other.GetComponentInParent<InteractingObject>();
        if(interactingObject == null)
            return;

        interactingObject.SetInteractable(this);
    }
    
    private void RemoveTerminalFromInteractingObject (Collider other)
    {
        var interactingObject = other.GetComponentInParent<InteractingObject>();
        if(interactingObject == null)
            return;
        
        interactingObject.ResetInteractable();
    } 

}
