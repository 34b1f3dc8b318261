/*
 * Lets the player push this box only while heavier than it. A Player-tagged collider entering the
 * trigger drops the Rigidbody mass to 1 when the player's WeightProp exceeds weight, and leaving
 * sets the mass to 1000.
 */
using UnityEngine;

public class PushBox : MonoBehaviour
{
    private Rigidbody _rb;

    public float weight;

    private void Start()
    {
        _rb = GetComponent<Rigidbody>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player")) return;
        var character = other.GetComponentInParent<NewCharacterController>();
        // Equal weight isn't enough, because WeightProp must be strictly greater.
        if (character.WeightProp > weight)
        {
                _rb.mass = 1f;
                character.pushBoxSlowFactor = 1f;
        }
        
    }
    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player")) return;
        var character = other.GetComponentInParent<NewCharacterController>();
        
        character.pushBoxSlowFactor = 1f;
        _rb.mass = 1000f;
    }
}
