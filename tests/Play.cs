using System;
using UnityEngine;
using Xunit;

// The engine is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    // Loads a scene that the level's functions build, with time running and no key held.
    public static void Scene(Action build)
    {
        Engine.Register("Test", build);
        Engine.Load("Test");
        Time.timeScale = 1;
        Frames(0);
    }

    // Holds the keys for that many frames.
    public static void Frames(int frames, params KeyCode[] keys)
    {
        Engine.Hold(keys);
        for (; frames > 0; frames--)
            Engine.Step();
    }
}
