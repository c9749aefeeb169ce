/*
 * Passes add-health, heal and damage calls to the PlayerStats singleton so that UI events can
 * change health while testing.
 */
using UnityEngine;

public class HealthBarHUDTester : MonoBehaviour  {

    public void AddHealth()
    {
        PlayerStats.Instance.AddHealth();
    }

    public void Heal(float health)
    {
        PlayerStats.Instance.Heal( health );
    }

    public void Hurt( float dmg )
    {
        
        PlayerStats.Instance.TakeDamage( dmg );
    }
	
}
