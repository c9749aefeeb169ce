/*
 * Shared movement and state-machine base for ground enemies. Each FixedUpdate refreshes the
 * grounded and slope flags, then runs the current EnemyState. Init runs once when the state's type
 * differs from the previous step's type, Periodic runs every step, and Transition replaces the
 * state when Check is true. Afterwards, any always-accessible state whose trigger fires takes
 * over, so such states can interrupt any other state. Subclasses must assign state in Start before
 * the first FixedUpdate. Move relies on the grounded and slope results computed earlier in the
 * same step.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;


public abstract class BasicEnemy : MonoBehaviour
{
    [Space]
    [SerializeField] public float speed = 40.0f;
    [SerializeField] protected Rigidbody2D rb;
    [SerializeField] protected Collider2D collider;
    [SerializeField] protected SpriteRenderer spriteRenderer;
    [SerializeField] protected Animator animator;

    [Space]
    [SerializeField] protected float groundCheckRadius;
    [SerializeField] protected LayerMask whatIsGround;
    [SerializeField] private Transform groundCheck;

    [Space]
    [SerializeField] private float slopeCheckDistance;
    [SerializeField] protected float maxSlopeAngle;
    private Vector2 slopeNormalPerp;
    private float slopeDownAngle, slopeDownAngleOld;
    protected float slopeSideAngle;
    protected bool isOnSlope;

    // State machine variables
    protected bool facingRight = true, grounded = true; 
    protected EnemyState state;
    /// <summary>
    /// Holds only AlwaysAccessibleEnemyState instances, because FixedUpdate casts every entry to
    /// that type.
    /// </summary>
    protected ArrayList alwaysAccessibleStates = new ArrayList();
    protected EnemyState previousState;
    protected Player player;

    //Setup some basic stuff
    public virtual void Start()
    {
        // Facing comes from the sign of the scale, so an instance placed mirrored (negative x)
        // starts facing left; Flip keeps the flag and the scale in step.
        facingRight = (transform.localScale.x > 0 ? true : false);

        player = Player.GetReference();
    }

    public virtual void FixedUpdate()
    {
        //Some basic checks to control the movement
        CheckGround();
        SlopeCheck();

        //Enemy's State Machine
        if (previousState == null || state.GetType() != previousState.GetType()) state.Init();
        previousState = state;
        state.Periodic();
        if (state.Check()) state = state.Transition();
        // This runs after the normal transition, so a firing trigger overrides whatever Transition
        // returned in the same step.
        foreach (AlwaysAccessibleEnemyState alwaysAccessibleState in alwaysAccessibleStates)
        {
            if (state != alwaysAccessibleState && alwaysAccessibleState.CheckForTrigger())
                state = alwaysAccessibleState;
        }
    }

    //Movement method
    public virtual void Move(float speed)
    {
        // Callers pass a magnitude, and the sign comes from facing: for example, 40 while facing
        // left becomes -40.
        if (!facingRight) speed = -speed;

        Vector2 targetVelocity = new Vector2(speed, rb.velocity.y);
        // On flat ground the vertical velocity is zeroed to keep the body on the floor. On a
        // slope, velocity follows the surface: a flat normal (0,1) gives a perpendicular of
        // (-1,0), and -speed times that is (speed,0), which matches flat ground. In the air the
        // vertical velocity is kept so gravity still acts.
        if (grounded && !isOnSlope) targetVelocity = new Vector2(speed, 0);
        else if (grounded && isOnSlope) targetVelocity = new Vector2(-speed * slopeNormalPerp.x, -speed * slopeNormalPerp.y);
        else if (!grounded) targetVelocity = new Vector2(speed, rb.velocity.y);

        rb.velocity = targetVelocity;
    }

    //Flip method
    public virtual void Flip()
    {
        facingRight = !facingRight;
        Vector3 theScale = transform.localScale;
        theScale.x *= -1;
        transform.localScale = theScale;
    }

    //To check if it is grounded.
    public virtual void CheckGround()
    {
        grounded = false;
        // Any collider on whatIsGround inside the radius counts as ground, except one on the
        // enemy's own GameObject.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(groundCheck.position, groundCheckRadius, whatIsGround);
        foreach (Collider2D col in colliders)
        {
            if (col.gameObject != gameObject)
            {
                grounded = true;
            }
        }
    }

    //To check the slopes
    private void SlopeCheck()
    {
        Bounds colliderBox = collider.bounds;
        // Bottom centre of the collider bounds, used as the origin for all slope rays.
        Vector2 checkPos = new Vector2(colliderBox.center.x, colliderBox.center.y - colliderBox.extents.y);
        SlopeCheckVertical(checkPos);
        SlopeCheckHorizontal(checkPos);
    }
    //Checking the slopes vertically
    private void SlopeCheckVertical(Vector2 checkPos)
    {
        RaycastHit2D hit = Physics2D.Raycast(checkPos, Vector2.down, slopeCheckDistance, whatIsGround);
        if (hit)
        {
            // Move reads slopeNormalPerp; it keeps its last value when this ray misses.
            slopeNormalPerp = Vector2.Perpendicular(hit.normal);
            slopeDownAngle = Vector2.Angle(hit.normal, Vector2.up);
            if (slopeDownAngle != slopeDownAngleOld) isOnSlope = true;
            slopeDownAngleOld = slopeDownAngle;
        }
    }
    //Checking the slopes horizontally
    private void SlopeCheckHorizontal(Vector2 checkPos)
    {
        // Rays are cast both ways from the feet, and a hit on either side marks a slope and
        // records its angle. With no hit, both values reset, so the final isOnSlope is decided
        // here.
        RaycastHit2D slopeHitFront = Physics2D.Raycast(checkPos, transform.right, slopeCheckDistance, whatIsGround);
        RaycastHit2D slopeHitBack = Physics2D.Raycast(checkPos, -transform.right, slopeCheckDistance, whatIsGround);
        if (slopeHitFront)
        {
            isOnSlope = true;
            slopeSideAngle = Vector2.Angle(slopeHitFront.normal, Vector2.up);
        }
        else if (slopeHitBack)
        {
            isOnSlope = true;
            slopeSideAngle = Vector2.Angle(slopeHitBack.normal, Vector2.up);
        }
        else
        {
            slopeSideAngle = 0.0f;
            isOnSlope = false;
        }

        //If we are on a too steep slope, don't allow movement on that axis
        if (slopeSideAngle > maxSlopeAngle) isOnSlope = false;
    }

    /// <summary>
    /// Each state keeps a back-reference to its enemy, which the subclass constructors assign.
    /// </summary>
    public abstract class EnemyState
    {
        protected BasicEnemy enemy;

        //Initial settings for the state to start with
        public abstract void Init();

        //Things that the enemy will do periodically (like attacking)
        public abstract void Periodic();

        //To check whether the conditions have met for this state to go off
        public abstract bool Check();

        //Once the check is true, you can add some more transitions here
        public abstract EnemyState Transition();
    }

    /// <summary>
    /// BasicEnemy polls every instance of this type through CheckForTrigger on every step, whatever
    /// the current state is.
    /// </summary>
    public abstract class AlwaysAccessibleEnemyState : EnemyState
    {
        protected EnemyState previousState;

        public abstract bool CheckForTrigger();
    }
}
