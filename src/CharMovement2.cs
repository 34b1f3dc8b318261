/*
 * Moves a Rigidbody along the x axis only. Each frame, Update reads the ground flag from the
 * CollisionDataRetriever on the same object, reads input, caps horizontal speed and switches drag.
 * FixedUpdate then turns the stored input into force. Jumping is gated by _readyToJump, which a
 * jump clears and an Invoke of ResetJump restores after jumpCooldown seconds.
 */
using UnityEngine;

public class CharMovement2 : MonoBehaviour
{
    [Header("Movement")] 
    public float moveSpeed;
    public float groundDrag;
    public float jumpForce;
    public float jumpCooldown;
    public float airMultiplier;
    private bool _readyToJump;

    [HideInInspector] public float walkSpeed;
    [HideInInspector] public float sprintSpeed;
    private Rigidbody _rb;
    private CollisionDataRetriever _groundCheck;
    private bool _grounded;
    private float _horizontalInput;
    private Vector3 _moveDirection;

    private void Start()
    {
        _rb = GetComponent<Rigidbody>();
        _groundCheck = GetComponent<CollisionDataRetriever>();
        
        _readyToJump = true;
    }

    private void Update()
    {
        _grounded = _groundCheck.OnGround;
        ReadInput();
        SpeedControl();
        if (_grounded)
        {
            _rb.drag = groundDrag;
        }
        else
        {
            _rb.drag = 0f;
        }
    }

    private void FixedUpdate()
    {
        MovePlayer();
    }

    private void ReadInput()
    {
        _horizontalInput = Input.GetAxisRaw("Horizontal");

        if (Input.GetKeyDown(KeyCode.Space) && _readyToJump && _grounded)
        {
            _readyToJump = false;
            Jump();
            // ResetJump runs jumpCooldown seconds later, and until then Space presses are ignored
            // even while grounded.
            Invoke(nameof(ResetJump), jumpCooldown);
        }
    }

    private void MovePlayer()
    {
        _moveDirection = new Vector3(_horizontalInput, 0f, 0f);

        if (_grounded)
        {
            // Force is moveSpeed * 10 along the unit direction. In the air the same force is
            // scaled by airMultiplier, so 0.5 halves air control.
            _rb.AddForce(_moveDirection.normalized * moveSpeed * 10f, ForceMode.Force);
        }
        else if(!_grounded)
        {
            _rb.AddForce(_moveDirection.normalized * moveSpeed * 10f * airMultiplier, ForceMode.Force);
        }
    }

    private void SpeedControl()
    {
        Vector3 flatVel = new Vector3(_rb.velocity.x, 0f, 0f);
        // Only x is clamped and y is kept, so gravity and jumps are untouched. For example,
        // moveSpeed 5 and an x velocity of -8 give -5.
        if (flatVel.magnitude > moveSpeed)
        {
            Vector3 limitedVel = flatVel.normalized * moveSpeed;
            _rb.velocity = new Vector3(limitedVel.x, _rb.velocity.y, 0f);
        }
    }

    private void Jump()
    {
        // Vertical velocity is zeroed first, so the impulse always starts from no vertical motion,
        // whether the body was rising or falling.
        _rb.velocity = new Vector3(_rb.velocity.x, 0f, 0f);
        _rb.AddForce(transform.up * jumpForce, ForceMode.Impulse);
    }

    private void ResetJump()
    {
        _readyToJump = true;
    }
}
