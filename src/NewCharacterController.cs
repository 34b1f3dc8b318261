/*
 * Moves the player Rigidbody from keyboard input relative to the root's axes. Update reads input,
 * clamps speed, sets drag and rotates the mesh, while FixedUpdate applies forces. GroundCheck
 * writes the grounded flag from outside, and a downward raycast decides slope handling, which
 * redirects force along the incline and turns gravity off. Jumps need JumpProp, ground and a
 * finished cooldown. Q toggles the module canvas, E interacts, and the properties let stat code
 * change speed, weight, size and jump.
 */
using Music_SFX;
using JetBrains.Annotations;
using PuzzleElements.Terminal_;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Rigidbody))]
public class NewCharacterController : MonoBehaviour
{
    [Header("General stuff")]
    public float playerHeight;
    public float playerWeight;
    public float rotationSpeed;
    public LayerMask whatIsGround;
    public GameObject robotMesh;
    public GameObject canvas;
    public GameObject objectToScale;
    public LayerMask slopeLayerMask;
    
    public float pushBoxSlowFactor;

    private Rigidbody _rb;
    private float _horizontalInput;
    private float _verticalInput;

    /// <summary>
    /// Set by GroundCheck's trigger callbacks rather than computed here. It drives drag, air
    /// control, jumping and interaction.
    /// </summary>
    public bool grounded;

    [SerializeField] private UnityEvent onLanded;
    public UnityEvent<float> onSizeChanged;
    
    #region Movement
    [Header("Movement stuff")]
    [SerializeField] private float moveSpeed;

    [SerializeField] private float groundDrag;
    private Vector3 _moveDirection;
    #endregion
    
    #region Jump
    [Header("Jump stuff")]
    public float jumpFocre;
    public float jumpCooldown;
    public float airMultiplier;
    private bool _readyToJump;
    /// <summary>
    /// False by default, so jumping stays off until JumpProp is set to true.
    /// </summary>
    private bool _jumpEnabled;
    #endregion

    #region Slope
    [Header("Slope stuff")]
    public float maxSlopeAngle;
    private RaycastHit _slopeHit;
    private bool _exitingSlope;
    #endregion

    #region Sound
    [Header("Sound stuff")]
    
    [SerializeField] private UnityEvent onOpenModuleUI;
    [SerializeField] private UnityEvent onCloseModuleUI;
    #endregion
    
    private RobotAnimationHandler _animationHandler;
    
    private bool _prevGrounded;
    
    #region Properties
    public bool JumpProp
    {
        private get => _jumpEnabled;
        set => _jumpEnabled = value;
    }
    public float SpeedProp
    {
        get => moveSpeed;
        set => moveSpeed = value;
    }
    public float WeightProp
    {
        get => playerWeight;
        set => playerWeight = value;
    }
    /// <summary>
    /// The setter scales all three axes uniformly and reports the new size to onSizeChanged
    /// listeners. The getter reads x only.
    /// </summary>
    public float SizeProp
    {
        get => objectToScale.transform.localScale.x;
        set
        {
            objectToScale.transform.localScale = new Vector3(value, value, value);
            onSizeChanged?.Invoke(value);
        }
    }
    #endregion

    private void Awake()
    {
        _rb = GetComponent<Rigidbody>();
        // Freezing rotation keeps physics from tipping the body. Facing is shown by rotating
        // robotMesh instead.
        _rb.freezeRotation = true;
        
        _animationHandler = GetComponentInChildren<RobotAnimationHandler>();
        
        _readyToJump = true;
        _prevGrounded = true;

        pushBoxSlowFactor = 1f;
    }

    private void Update()
    {
        _animationHandler.SetIsInAir(!grounded);
        // Plays the land sound on the first frame grounded after being airborne. _prevGrounded is
        // updated in LateUpdate so this comparison sees the previous frame.
        if (grounded && !_prevGrounded)
        {
            GetComponentInChildren<PlayerSounds>().PlayLandSFX();
            SoundManager.Instance.PlayLandSFX(transform.position);
        }
        ReadInput();
        SpeedControl();
        
        if (grounded)
        {
            _rb.drag = groundDrag;
        }
        else
        {
            _rb.drag = 0f;
        }

        HandleRotation(); 
        
        if (Input.GetKeyDown(KeyCode.Q))
        {
            // The event is chosen from the state before the toggle, so an open canvas raises
            // onCloseModuleUI and then closes.
            if (canvas.activeSelf)
            {
                onCloseModuleUI?.Invoke();
            }
            else
            {
                onOpenModuleUI?.Invoke();
            }
            canvas.SetActive(!canvas.activeSelf);
        }
        
        if (Input.GetKeyDown(KeyCode.E) && grounded)
        {
            // Interaction happens only while grounded, with the first InteractingObject found on
            // this object or its children.
            var terminal = GetComponentInChildren<InteractingObject>();
            terminal?.Interact();
        }
    }

    private void LateUpdate()
    {
        _prevGrounded = grounded;
    }

    private void FixedUpdate()
    {
        Move();
    }

    private void ReadInput()
    {
        _horizontalInput = Input.GetAxisRaw("Horizontal");
        _verticalInput = Input.GetAxisRaw("Vertical");

        if (Input.GetKeyDown(KeyCode.Space) && _jumpEnabled && _readyToJump && (grounded))
        {
            Debug.Log("JUMP!!");
            _readyToJump = false;
            Jump();
            SoundManager.Instance.PlayJumpSFX(transform.position);
            Invoke(nameof(ResetJump), jumpCooldown);
        }
    }

    private void Move()
    {
        // Directions come from the root transform, which freezeRotation shields from physics and
        // which HandleRotation leaves alone.
        _moveDirection =
            transform.forward * _verticalInput +
            transform.right * _horizontalInput;

        if (OnSlope() && !_exitingSlope)
        {
            Vector3 slopeMoveDirection = GetSlopeMoveDirection();
            // ForceMode.Acceleration ignores Rigidbody mass, so the push is the same at any mass.
            _rb.AddForce(slopeMoveDirection * moveSpeed * 20, ForceMode.Acceleration);
            
            Vector3 extraGravity =   -_rb.velocity *groundDrag; //making it more "grippy"
            _rb.AddForce(extraGravity, ForceMode.Acceleration);
            
            // Gravity is off on slopes, so a downward push while rising keeps the body pressed to
            // the incline.
            if (_rb.velocity.y > 0) 
                _rb.AddForce(Vector3.down * 80f ,ForceMode.Acceleration);
        }
        
        else if (grounded)
        {
            // pushBoxSlowFactor scales the ground force. Awake and PushBox both set it to 1.
            _rb.AddForce(_moveDirection.normalized * moveSpeed * 20f*pushBoxSlowFactor, ForceMode.Acceleration);
        }
        else if(!grounded)
        {
            _rb.AddForce(_moveDirection.normalized * moveSpeed * 20f * airMultiplier, ForceMode.Acceleration);
        }
        
        // Gravity is off whenever the ray finds a slope, so an idle body doesn't slide down it.
        _rb.useGravity = !OnSlope();
    }

    private void SpeedControl()
    {
        if (OnSlope() && !_exitingSlope)
        {
            // On slopes the whole velocity, including y, is clamped, because motion runs along the
            // incline.
            if (_rb.velocity.magnitude > moveSpeed)
            {
                _rb.velocity = _rb.velocity.normalized * moveSpeed;
                
            }
        }
        else
        {
            // Elsewhere only horizontal speed is clamped and y is kept. With moveSpeed 5, a
            // velocity of (6, 2, 8) has a flat magnitude of 10 and becomes (3, 2, 4).
            Vector3 flatVel = new Vector3(_rb.velocity.x, 0f, _rb.velocity.z);

            if (flatVel.magnitude > moveSpeed)
            {
                Vector3 limitedVel = flatVel.normalized * moveSpeed;
                _rb.velocity = new Vector3(limitedVel.x, _rb.velocity.y, limitedVel.z);
            }
        }
    }

    private void Jump()
    {
        // Set before the impulse, so Move and SpeedControl skip slope handling until ResetJump
        // clears it after jumpCooldown.
        _exitingSlope = true;
        
        _rb.velocity = new Vector3(_rb.velocity.x, 0f, _rb.velocity.z);
        
        _animationHandler.TriggerJump();
        _rb.AddForce(transform.up * jumpFocre, ForceMode.Impulse);
    }

    private void ResetJump()
    {
        _readyToJump = true;
        _exitingSlope = false;
    }

    private bool OnSlope()
    {
        // The ray starts at the pivot, is half the height plus 0.3 long and tests only
        // slopeLayerMask. _slopeHit keeps the hit for GetSlopeMoveDirection.
        if (Physics.Raycast(transform.position, Vector3.down, out _slopeHit, playerHeight * 0.5f + 0.3f, slopeLayerMask))
        {
            float angle = Vector3.Angle(Vector3.up, _slopeHit.normal);
            // Flat ground (0 degrees) and surfaces at or above maxSlopeAngle don't count. With a
            // limit of 40, a 30-degree hit is a slope and a 45-degree hit is not.
            return angle < maxSlopeAngle && angle != 0;
        }

        return false;
    }

    private Vector3 GetSlopeMoveDirection()
    {
        return Vector3.ProjectOnPlane(_moveDirection, _slopeHit.normal).normalized;
    }

    private void HandleRotation()
    {
        // _moveDirection is last set in FixedUpdate. Zero input is skipped because LookRotation
        // has no direction then, so the mesh keeps its last facing.
        if (_moveDirection == Vector3.zero) return; 
        
        Quaternion targetRot = Quaternion.LookRotation(_moveDirection, Vector3.up);
        
        // Turns at most rotationSpeed * 100 degrees per second. With rotationSpeed 5 at 60 fps,
        // that is about 8.3 degrees per frame.
        robotMesh.transform.rotation =
            Quaternion.RotateTowards(robotMesh.transform.rotation, targetRot, rotationSpeed * 100 * Time.deltaTime);
    }
}
