using UnityEngine;

public class OneWayPlatform : MonoBehaviour
{
    private PlayerMovement playerInput = null;                  //Reference to PlayerMovement to check down input
    [SerializeField] private float checkDistance = 0.5f;    //The distance taken for the raycast to see if there is another platform next to it.
    [SerializeField] private PlatformEffector2D platformEffector;
    [SerializeField] private BoxCollider2D boxCollider;
    private Collider2D playerCollider;
    [SerializeField] private LayerMask whatIsGround;        
    [SerializeField] private LayerMask whatIsPlayer;        
    private OneWayPlatform leftPlatform;                    //Reference to a left platofrm if there is one.
    private OneWayPlatform rightPlatform;                   //Reference to a right platofrm if there is one.
    [HideInInspector] public bool playerTouching = false;   //Whether or not the player is touching this platform specifically.
    private bool enabled = true;

    private LayerMask defaultExclusions;

    private bool checkPlayerPos = false;

    [HideInInspector] public enum Direction
    { Left, Right, None }

    void Start()
    {
        Bounds bounds = boxCollider.bounds;
        //The lines that define where the left and right points of the collider are.
        Vector2 leftSide = new Vector2(bounds.center.x - bounds.extents.x, bounds.center.y);
        Vector2 rightSide = new Vector2(bounds.center.x + bounds.extents.x, bounds.center.y);
        //Raycasts from each end in which checking if there's a platform next to it.
        RaycastHit2D left = Physics2D.Raycast(leftSide, Vector2.left, checkDistance, whatIsGround);
        RaycastHit2D right = Physics2D.Raycast(rightSide, Vector2.right, checkDistance, whatIsGround);

        //Stores a reference if there is something to the left.
        if (left.collider && left.collider.gameObject.tag == "Platform") {
            leftPlatform = left.collider.gameObject.GetComponent<OneWayPlatform>();
        }
        //Stores a reference if there is something to the right.
        if (right.collider && right.collider.gameObject.tag == "Platform") {
            rightPlatform = right.collider.gameObject.GetComponent<OneWayPlatform>();
        }

        playerCollider = Player.GetReference().collider;
        defaultExclusions = boxCollider.excludeLayers;
    }

    private void Update() {
        if (checkPlayerPos) { //If the player just fell thru platforms, check if the player went back under the platform (prevents clipping issues)
            Bounds bounds = playerCollider.bounds;
            if (bounds.center.y + bounds.extents.y/2 < transform.position.y) {
                checkPlayerPos = false;
                Enable(Direction.None);
            }

        }
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        //Stores player and whether they're touching this platform.
        if (collision.collider.CompareTag("Player")) {
            playerTouching = true;
            playerInput = collision.gameObject.GetComponent<PlayerMovement>();
        }
    }

    private void OnCollisionExit2D(Collision2D collision) {
        if (collision.collider.CompareTag("Player")) {
            playerTouching = false;
        }
    }

    private void OnCollisionStay2D(Collision2D collision) {
        //If PlayerMovement was not found, just return, we don't care if it's not the player that touched this.
        if (playerInput == null) {
            return;
        }
        if(playerInput.fallThrough) {
            Disable(Direction.None);
            checkPlayerPos = true;
        }
    }

    //Searches for whether or not the player is touching either platform at any side. (Recursive)
    public bool FindTouching(OneWayPlatform currentPlatform, Direction direction) {
        if (currentPlatform.playerTouching) {
            return true;
        }
        switch (direction) {
            case Direction.Left:
                return currentPlatform.leftPlatform && FindTouching(currentPlatform.leftPlatform, Direction.Left);
            case Direction.Right:
                return currentPlatform.rightPlatform && FindTouching(currentPlatform.rightPlatform, Direction.Right);
        }
        return true;
    }

    //Disables the platform effector and clears whatever source the call came from. (recursive)
    public void Disable(Direction direction) {
        if (!enabled) {
            return;
        }
        platformEffector.colliderMask = platformEffector.colliderMask & ~whatIsPlayer;
        playerInput = null;
        enabled = false;

        switch (direction) {
            case Direction.Left:
                if (leftPlatform) {
                    leftPlatform.Disable(Direction.Left);
                }
                break;
            case Direction.Right:
                if (rightPlatform) {
                    rightPlatform.Disable(Direction.Right);
                }
                break;
            case Direction.None:
                if (leftPlatform) {
                    leftPlatform.Disable(Direction.Left);
                }
                if (rightPlatform) {
                    rightPlatform.Disable(Direction.Right);
                }
                break;
        }

    }
    //Enables the platform effector and clears whatever source the call came from. (recursive)
    public void Enable(Direction direction) {
        if (enabled) {
            return;
        }
        platformEffector.colliderMask = platformEffector.colliderMask + whatIsPlayer;
        playerInput = null;
        enabled = true;

        switch (direction) {
            case Direction.Left:
                if (leftPlatform) {
                    leftPlatform.Enable(Direction.Left);
                }
                break;
            case Direction.Right:
                if (rightPlatform) {
                    rightPlatform.Enable(Direction.Right);
                }
                break;
            case Direction.None:
                if (leftPlatform) {
                    leftPlatform.Enable(Direction.Left);
                }
                if (rightPlatform) {
                    rightPlatform.Enable(Direction.Right);
                }
                break;
        }
    }
}
