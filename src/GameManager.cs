/*
 * Shows the game-over screen, pauses time and reloads the active scene on the next key press. The
 * gameOver flag makes repeated calls start only one wait, and the coroutine clears it and restores
 * time before reloading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class GameManager : MonoBehaviour
{
    public GameObject gameOverScreen;
    bool gameOver;

    /// <summary>
    /// Looks up the object tagged GameManager on every call.
    /// </summary>
    public static GameManager GetReference()
    {
        return GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
    }

    public void GameOver()
    {
        if (gameOver)
            return;

        gameOver = true;
        gameOverScreen.SetActive(true);
        Time.timeScale = 0;
        StartCoroutine(WaitToReload());
    }

    IEnumerator WaitToReload()
    {
        // WaitUntil is checked every frame, not in scaled time, so it still resolves while
        // timeScale is 0.
        yield return new WaitUntil(() => Input.anyKeyDown);
        // timeScale is global and persists across scene loads, so it is restored before reloading.
        Time.timeScale = 1;
        gameOver = false;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        yield return null;
    }
}
