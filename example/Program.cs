/*
 * The host: registers and loads the level, then reads lines "FRAMES [KEY ...]" (keys A, D, S,
 * Space) from standard input, holds those keys for that many frames and prints one status line.
 */
using System;
using System.Linq;
using UnityEngine;

Engine.Register("Level", Level.Build);
Engine.Load("Level");
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    Engine.Hold(words.Skip(1).Select(key => Enum.Parse<KeyCode>(key, true)).ToArray());
    for (int frames = int.Parse(words[0]); frames > 0; frames--)
        Engine.Step();
    Console.WriteLine(Status());
}

static string Status()
{
    Player player = Player.GetReference();
    Vector3 at = player.transform.position;
    Transform parent = player.transform.parent;
    string status = $"frame {Engine.Frame} player ({at.x:0.00}, {at.y:0.00}) alpha {player.spriteRenderer.color.a} hearts lost {Level.HeartsLost()}"
        + $" gameover {GameManager.GetReference().gameOverScreen.activeSelf} timeScale {Time.timeScale} parent {(parent ? parent.gameObject.name : "none")}";
    PatrollingEnemy enemy = Engine.Objects.Select(o => o.GetComponent<PatrollingEnemy>()).FirstOrDefault(e => e);
    if (enemy)
    {
        Animator animator = enemy.GetComponent<Animator>();
        at = enemy.transform.position;
        status += $" enemy ({at.x:0.00}, {at.y:0.00})" + string.Concat(new[] { "Alerted", "Attack", "Dead" }.Where(animator.GetBool).Select(b => " " + b));
    }
    return status;
}
