/*
 * Relays trigger enter and exit callbacks as C# events that carry the other collider, after
 * filtering that collider by tag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PuzzleElements.Terminal_
{
    public class InteractableTrigger : MonoBehaviour
    {
        [SerializeField] private List<string> validTags = new List<string>();
        
        public event Action<Collider> OnEnter;
        public event Action<Collider> OnExit;

        private void OnTriggerEnter(Collider other)
        {
            if (!HasValidTag(other))
            {
                return;
            }
            
            OnEnter?.Invoke(other);
        }

        private void OnTriggerExit(Collider other)
        {
            if (!HasValidTag(other))
            {
                return;
            }
            
            OnExit?.Invoke(other);
        }

        private bool HasValidTag(Component other)
        {
            // An empty list turns filtering off, so every collider passes. Otherwise the tag must
            // exactly match an entry.
            if (validTags.Count == 0)
            {
                return true;
            }
            
            return validTags.Contains(other.tag);
        }
    }
}
