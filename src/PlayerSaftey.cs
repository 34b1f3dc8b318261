/*
 * Stops the parent PathFollow while a Player-tagged collider is inside this trigger and restores
 * the saved speed when it leaves. With checkForBox set, a PushBox-tagged collider stops it too.
 */
using PuzzleElements.MovingObjects;
using UnityEngine;

public class PlayerSaftey : MonoBehaviour
{
    private float _prevSpeed;
    private PathFollow _pathFollow;

    [SerializeField] private bool checkForBox;
    
    // Start is called before the first frame update
    void Start()
    {
        _pathFollow = GetComponentInParent<PathFollow>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only a Player-tagged collider gets past here, or with checkForBox a PushBox too.
        if (!other.CompareTag("Player") && !checkForBox)
        {
            return;
        }

        // With checkForBox set, the first check lets every collider through, so this check does
        // the filtering in that case.
        if (checkForBox)
        {
            if (!other.CompareTag("PushBox") && !other.CompareTag("Player"))
            {
                return;
            }
        }
        
        // The current speed is saved just before being zeroed so that exit can put it back.
        _prevSpeed = _pathFollow.Speed;
        _pathFollow.Speed = 0;
    }
    
    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag("Player") && !checkForBox)
        {
            return;
        }
        
        if (checkForBox)
        {
            if (!other.CompareTag("PushBox") && !other.CompareTag("Player"))
            {
                return;
            }
        }
        
        _pathFollow.Speed = _prevSpeed;
    }
}
