/*
 * Sets the Falling and Bouncing bool parameters on the Animator of this GameObject, which Awake
 * caches. Public methods called before Awake would dereference a null animator.
 */
using UnityEngine;

namespace Dummies
{
    public class PlayDummyAnimation : MonoBehaviour
    {
        /// <summary>
        /// Hashing the parameter names once lets each SetBool skip a string lookup.
        /// </summary>
        private static readonly int Falling = Animator.StringToHash("Falling");
        private static readonly int Bouncing = Animator.StringToHash("Bouncing");
        
        private Animator _animator;
        
        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }
        
        public void PlayFallAnimation()
        {
            _animator.SetBool(Falling, true);
        }
        
        public void StopFallAnimation()
        {
            _animator.SetBool(Falling, false);
        }
        
        public void PlayBedBounceAnimation()
        {
            _animator.SetBool(Bouncing, true);
        }
        
        public void PlayBedBounceAnimationAutomaticIdleAfter()
        {
            _animator.SetBool(Bouncing, true);
            
            // Invoke looks the method up by its name string, so renaming StopBedBounceAnimation
            // stops the reset after 0.8 seconds.
            Invoke("StopBedBounceAnimation", 0.8f);
        }
        
        public void StopBedBounceAnimation()
        {
            _animator.SetBool(Bouncing, false);
        }
    }
}
