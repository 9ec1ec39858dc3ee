using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the example does, with its own empty data folder.
public abstract class GameTest : IDisposable {
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest() {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
    }

    // A command of the example, as the player types it.
    protected static void Do(string command) { Assert.True(Commands.Run(command)); }
    protected static T Find<T>(string target = null) where T : Component { return (T)Commands.Target(target ?? typeof(T).Name, out _, out _); }
    protected static string Scene { get { return SceneManager.GetActiveScene().name; } }

    // Boots the game (again, for a restart) and runs its first frame.
    protected void Start() {
        Boot.Start();
        Engine.Frame();
    }

    public virtual void Dispose() {
        // The game's slow motion is static, as a new process would not keep it.
        TimeManager.RemoveSlowMotionController();
        Engine.Reset();
        if (Directory.Exists(dataPath)) {
            Directory.Delete(dataPath, true);
        }
    }
}
