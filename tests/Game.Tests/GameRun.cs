using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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

    // Runs typed lines; returns what the game printed meanwhile.
    public string Printed(params string[] lines)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Run(lines);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public string Screen()
    {
        return Run("screen");
    }

    public string Saved(string key)
    {
        return File.ReadAllText(Path.Combine(SaveDir, key + ".json"));
    }

    // Straight into scene 3 with GigInitials' test gig (Easy, 60 seconds).
    public static void OpenGig(GameRun game)
    {
        game.Run("wait 12", "SceneLoader.LoadScene 3", "wait 3");
    }

    // A tap released over bag 0 (its OnMouseOver sees the mouse-up).
    public static readonly string[] TapBag0 = { "Input.Press Mouse0", "wait 0.02", "RecordBag#0.OnMouseOver" };

    // Record k of the spawned ones (bag 0 first) dragged from deck `from` (if any) onto deck `to`, bag 0 opened first.
    public static string[] Drop(int record, int to, int from = -1)
    {
        var lines = TapBag0.ToList();
        if (from >= 0) lines.Add("VinylPlayerHandler#" + from + ".OnMouseExit");
        lines.AddRange(new[] { "VinylHandler#" + record + ".OnMouseDown", "VinylPlayerHandler#" + to + ".OnMouseEnter", "VinylHandler#" + record + ".OnMouseUp" });
        return lines.ToArray();
    }

    public static GigSetupSciptableObject Gig(string name)
    {
        return GigSetupHandler.Instance.Gigs.First(g => g.GigName == name);
    }

    // A private field of an object, read or written.
    public static object Field(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    public static void Field(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    public void Dispose()
    {
        Host.Quit();
        if (Directory.Exists(SaveDir)) Directory.Delete(SaveDir, true);
    }
}
