/*
 * Reports through OnIsSeen whether the player is outside this trigger volume: true at Start and on
 * exit, false on entry. The _canTrack flag lets entry report false only once until an exit sets it
 * again, while every exit reports true. All_Detect and EyeSubs subscribe to this event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DetectionWall : MonoBehaviour
{  
    public UnityEvent<bool> OnIsSeen;

    public List<Transform> trackPositions;
    
    bool _canTrack;

    void Start()
    {
        // Creates the event if none was serialized, so the first Invoke has an instance to call.
        if (OnIsSeen == null)
        {
            OnIsSeen = new UnityEvent<bool>();
        }
        
        _canTrack = true;
        TriggerEventSeen(true);
    }
    
    public void TriggerEventSeen(bool seen)
    {
        OnIsSeen?.Invoke(seen);
    }

    public virtual void SetUnseenAndInvoke()
    {
        if (_canTrack)
        {
            _canTrack = false;
            TriggerEventSeen(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            SetUnseenAndInvoke();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            _canTrack = true;
            TriggerEventSeen(true);
        }
    }
}
