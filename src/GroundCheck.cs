/*
 * Sits on a trigger collider under the player and writes the parent NewCharacterController's
 * grounded flag. Entering or staying in a qualifying collider sets the flag, and leaving one
 * clears it.
 */
using UnityEngine;

public class GroundCheck : MonoBehaviour
{
    private NewCharacterController _charController;

    public bool OnGround { get; private set; }

    private void Awake()
    {
        _charController = GetComponentInParent<NewCharacterController>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Colliders tagged Player or TerminalTrigger are ignored, so they never count as ground.
        if (other.CompareTag("Player") || other.CompareTag("TerminalTrigger")) return;

        _charController.grounded = true;
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player") || other.CompareTag("TerminalTrigger")) return;
        
        _charController.grounded = true;
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") || other.CompareTag("TerminalTrigger")) return;
        
        _charController.grounded = false;
    }
}
