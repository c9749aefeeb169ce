/*
 * Ends the game through the game manager whenever any tracked part of the player touches this box
 * collider, checked every frame.
 */
using UnityEngine;

public class Killzone : MonoBehaviour
{
    private Player player;
    [SerializeField]
    private BoxCollider2D boxCollider;
    private void Start() {
        player = Player.GetReference();
    }

    private void Update() {
        if (player.playerInteraction.InteractingWith(boxCollider)) {
            GameManager.GetReference().GameOver();
        }
    }
}
