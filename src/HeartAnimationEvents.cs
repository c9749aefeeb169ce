using UnityEngine;
//Part of the animation. Starts and stop the game.
public class HeartAnimationEvents : MonoBehaviour
{
   

    public void AnimStart() {
        Time.timeScale = 0;

    }

    public void AnimEnd() {
        Time.timeScale = 1;
    }
}
