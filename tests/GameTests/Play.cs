using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The scene that play/ builds, started in a fresh data folder.</summary>
public static class Play
{
    public static Scene New(string dir = null)
    {
        dir ??= Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        var scene = new Scene(dir);
        scene.Start();
        scene.Wait(2);
        return scene;
    }

    public static string Dir(Scene s) => Application.dataPath;
}
