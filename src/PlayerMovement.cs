using UnityEngine;

public class PlayerMovement : MonoBehaviour {
    [SerializeField] private float runSpeed = 40f;
    [SerializeField] private float jumpTime = 40f; // time in seconds the jump can be held
    [SerializeField] private CharacterController2D controller;
    [SerializeField] private Animator animator;

    [HideInInspector] public bool fallThrough = false;
    [HideInInspector] public float horizontalMove = 0;
    
    private bool isJumping = false;
    private float jumpTimeCounter;

    // Reads inputs and applies movement from the input to the CharacterController2D
    private void Update() {
        horizontalMove = Input.GetAxisRaw("Horizontal") * runSpeed;
        animator.SetFloat("Speed", Mathf.Abs(horizontalMove));

        //Pressing S will fall through 1-way platforms.
        if (Input.GetKey(KeyCode.S)) {
            fallThrough = true;
        } 
        else if(!Input.GetKey(KeyCode.S)) {
            fallThrough = false;
        }

        //Can't hold more than 0 time if isJumping is false.
        //Can only initiate jump in 1 way.
        if (Input.GetButtonDown("Jump") && controller.Jump())
            InitiateJump();

        if (Input.GetButton("Jump") && isJumping) {
            if(jumpTimeCounter > 0) {
                jumpTimeCounter -= Time.deltaTime;
            } else {
                isJumping = false;
            }
        }
        if (!Input.GetButton("Jump")) {
            isJumping = false;
        }
    }

    /// <summary>
    /// Resets animation back to idle.
    /// </summary>
    public void Landing() {
        animator.SetBool("isJumping", false);
        animator.SetBool("isFalling", false);
    }

    /// <summary>
    /// Switches the animation to the falling animation.
    /// </summary>
    public void Falling() {
        animator.SetBool("isJumping", false);
        animator.SetBool("isFalling", true);
    }

    /// <summary>
    /// Start jump variables.
    /// </summary>
    public void InitiateJump() {
        animator.SetBool("isJumping", true);
        isJumping = true;
        jumpTimeCounter = jumpTime;
    }

    void FixedUpdate() {
        // Move the character
        controller.Move(horizontalMove * Time.fixedDeltaTime, false);
        controller.JumpHold(isJumping);

    }

    
}
