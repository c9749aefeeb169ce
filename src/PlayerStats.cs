/*
 * The player's health and heart containers as a singleton, for HealthBarHUDTester and whatever
 * shows them. AddHealth adds one heart container up to maxTotalHealth and fills health to it; Heal
 * and TakeDamage keep health between 0 and maxHealth.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour
{
    public static PlayerStats Instance { get; private set; }

    [SerializeField] private float health;
    [SerializeField] private float maxHealth;
    [SerializeField] private float maxTotalHealth;

    public float Health { get { return health; } }
    public float MaxHealth { get { return maxHealth; } }

    private void Awake()
    {
        Instance = this;
    }

    public void AddHealth()
    {
        if (maxHealth < maxTotalHealth)
        {
            maxHealth++;
            health = maxHealth;
        }
    }

    public void Heal(float health)
    {
        this.health += health;
        if (this.health > maxHealth)
            this.health = maxHealth;
    }

    public void TakeDamage(float dmg)
    {
        health -= dmg;
        if (health < 0)
            health = 0;
    }
}
