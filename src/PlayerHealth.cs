/*
 * Starts the player with three hit points and counts each hit that lands. Each hit plays the
 * animation on the next UI heart, and GameOver is called when health reaches zero. A hit also
 * starts a timed invincibility in which further hits are ignored and the sprite blinks by flipping
 * its alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    [SerializeField] GameObject[] hearts = new GameObject[3];
    [SerializeField] private float invincibleTime = 5;
    [SerializeField] private SpriteRenderer sr;

    private int health = 3;

    private int index = 0;

    [SerializeField]
    private float flashTime;
    private bool invincible = false;

    private float timer = 0;

    private void Start() {

    }

    private void FixedUpdate() {
        if (invincible) {
            //Flash if the alpha on the sprite is 0 (invisible)
            if(sr.color.a == 0 && timer <= 0) {
                timer = flashTime;
                sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1);
            } else if (timer <= 0) { //Flash if the timer is up.
                sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0);
                timer = flashTime;
            }
            timer -= Time.deltaTime;
        }
    }

    public void Hit() {
        if (invincible) {
            return;
        }

        health--;
        if(health == 0) {
            GameManager.GetReference().GameOver();
        }
        hearts[index].GetComponent<Animator>().SetFloat("HitTrigger", 1); // tell the UI heart this player was hit
        
        StartCoroutine(Invincibility());
        // Moves on once per counted hit, so hearts[0], hearts[1] and hearts[2] animate in order.
        index++;
    }

    
    public IEnumerator Invincibility() {
        invincible = true;
        yield return new WaitForSeconds(invincibleTime);
        invincible = false;
        // Forces the alpha back to 1 so the sprite is not left invisible if blinking stopped on a
        // hidden phase.
        yield return null;
        //fade back in
        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1);
    }
}
