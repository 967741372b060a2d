using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using Xunit;

// One player of the game through host/, on a save folder of its own.
public sealed class GameRun : IDisposable
{
    public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    public GameHost Host;

    public GameRun(params string[] remote)
    {
        Start(remote);
    }

    public void Start(params string[] remote)
    {
        Host = new GameHost(SaveDir, remote.Select(r => r.Split('=')).ToDictionary(kv => kv[0], kv => kv[1]));
    }

    // Runs typed lines; returns what they print. An exception the loop caught fails the test.
    public string Run(params string[] lines)
    {
        string output = string.Join("\n", lines.Select(Host.Execute).Where(o => o != null));
        Assert.Empty(Host.Exceptions);
        return output;
    }

    public string Screen()
    {
        return Run("screen");
    }

    public string Saved(string key)
    {
        return File.ReadAllText(Path.Combine(SaveDir, key + ".json"));
    }

    public void Dispose()
    {
        Host.Quit();
        if (Directory.Exists(SaveDir)) Directory.Delete(SaveDir, true);
    }
}
