/*
 * Feeds the Animator from the parent character. Each frame it sets MoveSpeed from horizontal
 * speed, and NewCharacterController calls TriggerJump and SetIsInAir.
 */
using UnityEngine;

public class RobotAnimationHandler : MonoBehaviour
{
    private NewCharacterController _charController;
    private Rigidbody _rigidbody;
    private Animator _animator;

    /// <summary>
    /// Parameter IDs are hashed once and reused, rather than passing the name string each frame.
    /// </summary>
    private static readonly int MoveSpeed = Animator.StringToHash("MoveSpeed");
    private static readonly int FallSpeed = Animator.StringToHash("FallSpeed");

    private void Start()
    {
        _charController = GetComponentInParent<NewCharacterController>();
        _rigidbody = GetComponentInParent<Rigidbody>();
        _animator = GetComponent<Animator>();
    }

    private void Update()
    {
        // Vertical speed is ignored. For example, 2.5 units per second with SpeedProp 5 gives
        // MoveSpeed 0.5.
        Vector3 planeVelocity = new Vector3(_rigidbody.velocity.x, 0f, _rigidbody.velocity.z);
        // works thanks to the limit on the rigidbody speed
        _animator.SetFloat(MoveSpeed, planeVelocity.magnitude / _charController.SpeedProp);
    }

    public void TriggerJump()
    {
        _animator.SetTrigger("Jumping");
    }

    public void SetIsInAir(bool value)
    {
        _animator.SetBool("IsInAir", value);
    }
}
