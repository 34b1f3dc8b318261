using UnityEngine;

namespace Dialogues
{
    /// <summary>
    /// Sets the face Animator's talking bool for talkLengthInSeconds.
    /// </summary>
    public class AnimateFace : MonoBehaviour
    {
        private static readonly int Talking = Animator.StringToHash("Talking");

        public float talkLengthInSeconds;

        private Animator _animator;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void StartTalking()
        {
            _animator.SetBool(Talking, true);

            // A new line restarts the time, so an earlier line cannot stop this one early.
            CancelInvoke(nameof(StopTalking));
            Invoke(nameof(StopTalking), talkLengthInSeconds);
        }

        private void StopTalking()
        {
            _animator.SetBool(Talking, false);
        }
    }
}
