using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A script that can store a reference to the header components of the player and their state.
/// </summary>
public class Player : MonoBehaviour
{
    public Rigidbody2D rb;                          //A Reference to the player's rigidbody in world space.
    public CapsuleCollider2D collider;              //A Reference to the player's capsule collider in world space.
    public SpriteRenderer spriteRenderer;           //A Reference to the player's sprite renderer in world space.
    public PlayerInteraction playerInteraction;     //A Reference to the player's interaction system in world space.
    public PlayerHealth playerHealth;               //A Reference to the player's current health in world space.
    public CharacterController2D playerController;  //A Reference to the player's movement controller in world space.
    public PlayerMovement playerMovement;           //A Reference to the player's input in world space.

    /// <summary>
    /// Uses a tag to find the player GameObject and then fetches
    /// the component on that GameObject.
    /// </summary>
    /// <returns></returns>
    public static Player GetReference()
    {
        return GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
    }
}
