using UnityEngine;

/// <summary>
/// Side-scrolling mover tuned by the skill points: the Horizontal axis drives the velocity toward
/// speed, Space jumps to jumpHeight, and a released Space cuts the jump short.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class CharacterMovement : MonoBehaviour
{
    public float speed = 4f;
    public float maxAcc = 35f;
    public float maxAirAcc = 20f;
    public float jumpHeight = 2f;
    public float lowJumpFactor = 2f;
    public float weight = 1f;
    public GameObject objectToScale;

    private Rigidbody _rb;
    private CollisionDataRetriever _collisionData;
    private float _horizontalInput;
    private bool _jumpRequested;

    private void Awake()
    {
        _rb = GetComponent<Rigidbody>();
        _collisionData = GetComponent<CollisionDataRetriever>();
    }

    private void Update()
    {
        _horizontalInput = Input.GetAxisRaw("Horizontal");
        // Kept until the next FixedUpdate, so a press between physics steps is not lost.
        _jumpRequested |= Input.GetKeyDown(KeyCode.Space);
    }

    private void FixedUpdate()
    {
        _rb.mass = weight;
        bool onGround = _collisionData.OnGround;
        Vector3 velocity = _rb.velocity;

        // The change per second is capped by the acceleration, which is lower in the air.
        float acceleration = onGround ? maxAcc : maxAirAcc;
        velocity.x = Mathf.MoveTowards(velocity.x, _horizontalInput * speed, acceleration * Time.deltaTime);

        if (_jumpRequested && onGround)
        {
            // The take-off speed that gravity brings to rest at jumpHeight.
            velocity.y = Mathf.Sqrt(-2f * Physics.gravity.y * jumpHeight);
        }
        _jumpRequested = false;
        _rb.velocity = velocity;

        // Rising without Space held falls lowJumpFactor times faster, for a lower jump.
        if (velocity.y > 0f && !Input.GetKey(KeyCode.Space))
        {
            _rb.AddForce(Physics.gravity * (lowJumpFactor - 1f), ForceMode.Acceleration);
        }
    }

    public void SetHeight(float height)
    {
        objectToScale.transform.localScale = new Vector3(height, height, height);
    }
}
