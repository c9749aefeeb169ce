using UnityEngine;
using UnityEngine.Events;

public class CharacterController2D : MonoBehaviour
{
	[SerializeField] private float m_JumpForce = 400f;							// Amount of force added when the player jumps.
	[Range(0, 0.3f)] [SerializeField] private float m_MovementSmoothing = .05f;	// How much to smooth out the movement
	[SerializeField] private bool m_AirControl = false;							// Whether or not a player can steer while jumping;
	[SerializeField] private LayerMask m_WhatIsGround;
	[SerializeField] private Transform m_GroundCheck;                           // A position marking where to check if the player is grounded.
	[SerializeField] private Transform m_CeilingCheck;                          // A position marking where to check for ceilings
	[SerializeField] private float k_GroundedRadius = .2f;
	[SerializeField] private float slopeCheckDistance;
	[SerializeField] private float maxSlopeAngle;
	[SerializeField] private PhysicsMaterial2D noFriction;
	[SerializeField] private PhysicsMaterial2D fullFriction;

	private float slopeDownAngle;
	private float slopeDownAngleOld;
	private float slopeSideAngle;
	private Vector2 slopeNormalPerp;
	private bool m_Grounded;          
	private bool m_FacingRight = true; 
	private bool isOnSlope;
	private Vector3 m_Velocity = Vector3.zero;
	private AirStates airState;

	[HideInInspector] public Rigidbody2D m_Rigidbody2D;

	[Header("Events")]
	[Space]
	public UnityEvent OnLandEvent;
	public UnityEvent OnFallEvent;

	private enum AirStates
	{
		Jumping,
		Falling,
		Grounded
	}

	private void Awake()
	{
		m_Rigidbody2D = GetComponent<Rigidbody2D>();
		airState = AirStates.Grounded;
	}

	private void FixedUpdate()
	{
		CheckGround();
		SlopeCheck();
	}

	private void CheckGround()
	{
		bool wasGrounded = m_Grounded;
		m_Grounded = false;

		// The player is grounded if a circlecast to the groundcheck position hits anything designated as ground
		Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
		for (int i = 0; i < colliders.Length; i++)
		{
			if (colliders[i].gameObject != gameObject)
			{
				m_Grounded = true;
				airState = AirStates.Grounded;
				if (!wasGrounded)
					OnLandEvent.Invoke();
				break;
			}
		}

		if (!m_Grounded)
		{
			if (m_Rigidbody2D.velocity.y > 0.0f)
			{
				airState = AirStates.Jumping;
			}
			else if (m_Rigidbody2D.velocity.y <= 0.0f)
			{
				airState = AirStates.Falling;
				OnFallEvent.Invoke();				
			}
		}
	}

	private void SlopeCheck()
	{
		Vector2 checkPos = m_GroundCheck.position;

		SlopeCheckVertical(checkPos);
		SlopeCheckHorizontal(checkPos);
	}

	private void SlopeCheckVertical(Vector2 checkPos)
	{
		RaycastHit2D hit = Physics2D.Raycast(checkPos, Vector2.down, slopeCheckDistance, m_WhatIsGround);

		if (hit)
		{
			slopeNormalPerp = Vector2.Perpendicular(hit.normal);

			slopeDownAngle = Vector2.Angle(hit.normal, Vector2.up);
			if(slopeDownAngle != slopeDownAngleOld)
			{
				isOnSlope = true;
			}

			slopeDownAngleOld = slopeDownAngle;
		}
	}

	private void SlopeCheckHorizontal(Vector2 checkPos)
	{
		RaycastHit2D slopeHitFront = Physics2D.Raycast(checkPos, transform.right, slopeCheckDistance, m_WhatIsGround);
		RaycastHit2D slopeHitBack = Physics2D.Raycast(checkPos, -transform.right, slopeCheckDistance, m_WhatIsGround);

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

		if(slopeSideAngle > maxSlopeAngle)
		{
			isOnSlope = false;
		}

	}

	public void Move(float move, bool crouch)
	{
		if (m_Grounded || m_AirControl)
		{
			//If the player is on a slope and is not moving, change their friction to prevent sliding.
			if(isOnSlope && move == 0) 
			{
				m_Rigidbody2D.sharedMaterial = fullFriction;
			}
			else
			{
				m_Rigidbody2D.sharedMaterial = noFriction;
			}

			Vector3 targetVelocity;

			// Move the character by finding the target velocity
			if (!isOnSlope)
			{
				targetVelocity = new Vector2(move * 10f, m_Rigidbody2D.velocity.y);
			}
			else
			{
				targetVelocity = new Vector2(-move * 10f * slopeNormalPerp.x, -move * 10f * slopeNormalPerp.y);
			}

			// And then smoothing it out and applying it to the character
			m_Rigidbody2D.velocity = Vector3.SmoothDamp(m_Rigidbody2D.velocity, targetVelocity, ref m_Velocity, m_MovementSmoothing);

			// If the input is moving the player right and the player is facing left...
			if (move > 0 && !m_FacingRight)
			{
				// ... flip the player.
				Flip();
			}
			// Otherwise if the input is moving the player left and the player is facing right...
			else if (move < 0 && m_FacingRight)
			{
				// ... flip the player.
				Flip();
			}
		}
	}

	public bool Jump()
	{
		// If the player should jump...
		if (m_Grounded)
		{
			// Add a vertical force to the player.
			m_Grounded = true;
			m_Rigidbody2D.AddForce(new Vector2(0f, m_JumpForce), ForceMode2D.Impulse);

			return true;
		}
		return false;
	}

	public void JumpHold(bool jump)
	{
		if (jump)
		{
			m_Rigidbody2D.velocity = new Vector2(m_Rigidbody2D.velocity.x, 0);
			if (m_Rigidbody2D.velocity.y == 0f)
			{
				m_Rigidbody2D.AddForce(new Vector2(0f, m_JumpForce), ForceMode2D.Impulse);
			}
		}
	}

	private void Flip()
	{
		// Switch the way the player is labelled as facing.
		m_FacingRight = !m_FacingRight;

		// Multiply the player's x local scale by -1.
		Vector3 theScale = transform.localScale;
		theScale.x *= -1;
		transform.localScale = theScale;
	}
}
