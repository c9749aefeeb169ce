/*
 * Each physics step, calls the player's health Hit while any tracked part of the player touches
 * this spike's collider.
 */
using UnityEngine;

public class Spike : MonoBehaviour
{
    private Player player;
    [SerializeField]
    private BoxCollider2D boxCollider; //Collider2D of the spike
    private void Start() {
        player = Player.GetReference();
    }

    private void FixedUpdate() {
        if (player.playerInteraction.InteractingWith(boxCollider)) {
            player.playerHealth.Hit();
        }
    }

}
