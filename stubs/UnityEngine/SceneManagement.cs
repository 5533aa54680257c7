// Part of the stand-in for the Unity engine, not the engine.
using System;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    public static void LoadScene(string sceneName)
    {
        Engine.scene.Clear();
        Console.WriteLine("Loaded scene " + sceneName);
    }
}
