using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as the host does: a fresh engine, GAME_DATA_PATH at a folder, and the GameObject with
/// Game.Manager, whose Awake loads storage and data.
/// </summary>
public static class TestGame
{
    public static string Start()
    {
        var path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return Start(path);
    }

    /// <summary>Starts a new Game.Manager on the given folder (a reload when the folder holds saves).</summary>
    public static string Start(string path)
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
        new GameObject("Game").AddComponent<Game.Manager>();
        return path;
    }

    /// <summary>Saves through the host loop, then starts a new Game.Manager on the same folder.</summary>
    public static void Reload()
    {
        Engine.Update(0.02f);
        Start(Application.persistentDataPath);
    }

    public static void Frames(int count, float deltaTime = 0.02f)
    {
        for (var i = 0; i < count; i++)
            Engine.Update(deltaTime);
    }
}
