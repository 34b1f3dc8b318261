/*
 * Raises UnityEvents when colliders with an allowed tag enter or leave this trigger. In the
 * default mode, every qualifying enter and exit fires an event. With requiresAllObjectsToLeave, a
 * list of the objects inside makes enter fire only for the first arrival and exit only when the
 * last one leaves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace PuzzleElements
{
    public class TriggerEvents : MonoBehaviour
    {
        [SerializeField] private bool requiresAllObjectsToLeave;
        [SerializeField] private List<string> tagRequiredToFireEvents;
        
        [SerializeField] private UnityEvent onTriggerEnter;
        [SerializeField] private UnityEvent onTriggerExit;
        
        private bool _checkTag;

        private HashSet<string> _allowedTags = new HashSet<string>();
        
        private List<GameObject> _objectsInTrigger;
        
        private void Awake()
        {
            // An empty tag list means any tag is accepted.
            _checkTag          = tagRequiredToFireEvents.Count != 0;
            _allowedTags = tagRequiredToFireEvents.ToHashSet();
            
            if (requiresAllObjectsToLeave)
            {
                // Created only in this mode. The other mode returns before it ever touches the
                // list.
                _objectsInTrigger =  new List<GameObject>();
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!HasValidTag(other))
            {
                return;
            }
            
            if (!requiresAllObjectsToLeave)
            {
                onTriggerEnter?.Invoke();
                return;
            }

            if (_objectsInTrigger.Count == 0)
            {
                onTriggerEnter?.Invoke();
            }
            
            _objectsInTrigger.Add(other.gameObject);
        }

        private void OnTriggerExit(Collider other)
        {
            if (!HasValidTag(other))
            {
                return;
            }
            
            if (!requiresAllObjectsToLeave)
            {
                onTriggerExit?.Invoke();
                return;
            }
            
            // Removes one entry per exit. A GameObject added twice, for example through two
            // colliders, must exit twice before the exit event fires.
            _objectsInTrigger.Remove(other.gameObject);

            if (_objectsInTrigger.Count == 0)
            {
                onTriggerExit?.Invoke();
            }
        }

        private bool HasValidTag(Component other)
        {
            if (!_checkTag)
            {
                return true;
            }
            
            return _allowedTags.Contains(other.tag);
        }
    }
}
