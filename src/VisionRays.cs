/*
 * Decides on each physics step whether any tracked position is visible from any ray origin, and
 * fires OnSeenChanged only when that answer changes, plus once in Start with the initial answer.
 * Being flagged as inside a vision cone through SetIsInVisionCone counts as seen without casting
 * any rays.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisionRays : MonoBehaviour
{
    public UnityEventBool OnSeenChanged;
    
    [SerializeField] private List<Transform> rayPositions;
    [SerializeField] private List<Transform> positionsToTrack;
    [SerializeField] private LayerMask layerMask;
    
    private List<bool> _rayCanSee;
    private bool _isInVisionCone;
    private bool _canBeSeen,_hasBeenSeen;

    
    private void Start()
    {
        _rayCanSee = new List<bool>();
        
        // One flag per pair of tracked position and ray origin, so 2 tracked positions and 3
        // origins give 6 entries.
        for (int i = 0; i < positionsToTrack.Count * rayPositions.Count; i++)
        {
            _rayCanSee.Add(false);
        }

        bool canBeSeen = EvaluateIfCanBeSeen();
        OnSeenChanged?.Invoke(canBeSeen);
        _hasBeenSeen = canBeSeen;
        _canBeSeen = canBeSeen;
        _isInVisionCone = false;
    }

    private  void FixedUpdate()
    {
        _hasBeenSeen = _canBeSeen;
        _canBeSeen = EvaluateIfCanBeSeen();
        
        if (_canBeSeen != _hasBeenSeen)
        {
            OnSeenChanged?.Invoke(_canBeSeen);
        }
    }

    private bool EvaluateIfCanBeSeen()
    {
        // The stored ray flags keep their last values while this shortcut applies.
        if (_isInVisionCone)
        {
            return true;
        }
        
        for (int i = 0; i < positionsToTrack.Count; i++)
        {
            for (int j = 0; j < rayPositions.Count; j++)
            {
                Debug.DrawLine(rayPositions[j].position , positionsToTrack[i].position, Color.red);

                // A ray counts only when the first collider it hits on the layer mask is tagged
                // Player, so anything in between blocks it.
                if (Physics.Raycast(rayPositions[j].position,
                        positionsToTrack[i].position - rayPositions[j].position, out var hit, Mathf.Infinity,
                        layerMask) && hit.collider.CompareTag("Player"))
                {
                    // Pair flags are stored flat at i * rayPositions.Count + j, so tracked
                    // position 1 with origin 2 out of 3 lands at index 5.
                    _rayCanSee[i * rayPositions.Count + j] = true;
                }
                else
                {
                    _rayCanSee[i * rayPositions.Count + j] = false;
                }
            }
        }

        bool canBeSeen = false;
        foreach (var rayCanSee in _rayCanSee)
        {
            if (rayCanSee) {
                canBeSeen = true;
            }
        }
        
        return canBeSeen;
    }

    public void SetIsInVisionCone(bool value)
    {
        _isInVisionCone = value;
    }
}
