/*
 * Moves the platform back and forth between two points at a fixed speed, switching target once it
 * is within errorMargin of the current one. While the player stands on it with no horizontal
 * input, the player is parented to the platform so they ride along with it.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    [SerializeField] private float speed;
    [SerializeField] private Transform point1;
    [SerializeField] private Transform point2;

    private Transform nextPoint;

    [SerializeField]
    private float errorMargin = 1f;

    private Player player;

    void Start()
    {
        player = Player.GetReference();
        nextPoint = point2;
    }

    void FixedUpdate()
    {
        transform.position = Vector2.MoveTowards(transform.position, nextPoint.position, speed * Time.deltaTime);

        // Both axes must be within errorMargin, so with the default of 1 the target switches up to
        // one unit short of the point.
        if (Mathf.Abs(transform.position.y - nextPoint.position.y) <= errorMargin &&
            Mathf.Abs(transform.position.x - nextPoint.position.x) <= errorMargin) {
            nextPoint = nextPoint == point2 ? point1 : point2;
        }

        //follow the platform if the player has 0 velocity and is stepping on it.
        if (player.playerInteraction.feetInteraction != null &&
            player.playerInteraction.feetInteraction.Other == GetComponent<Collider2D>() &&
            Mathf.Abs(player.playerMovement.horizontalMove) <= 0) {
            player.gameObject.transform.parent = this.gameObject.transform;
        } else if (Mathf.Abs(player.playerMovement.horizontalMove) > 0) {
            player.gameObject.transform.parent = null;
        } 
    }

    //Makes the player a regular collider again.
    private void OnCollisionExit2D(Collision2D collision) {
        if (collision.gameObject.tag == "Player") {
            collision.gameObject.transform.parent = null;
        }
    }
}
