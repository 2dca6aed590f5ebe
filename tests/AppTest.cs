using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the app through example/ on fresh saved data, drives it as the start does (each command
/// followed by one frame) and keeps what the stand-in printed.
/// </summary>
public abstract class AppTest : IDisposable
{
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _printed = new StringWriter();
    protected MainFlow Flow;

    protected AppTest()
    {
        EngineHost.PrefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        Console.SetOut(_printed);
        Start();
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        File.Delete(EngineHost.PrefsFile);
    }

    /// <summary>A start as a new run of the program, on the saved data that there is.</summary>
    protected void Start()
    {
        // A new process begins with SoundMaster's static delay state empty.
        foreach (FieldInfo f in typeof(SoundMaster).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
        {
            f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        }
        Flow = App.Start();
    }

    /// <summary>What was printed since the last call.</summary>
    protected string Printed()
    {
        string printed = _printed.ToString();
        _printed.GetStringBuilder().Clear();
        return printed;
    }

    protected static void Tap(string name, int k = 1)
    {
        App.Tap(name, k);
        EngineHost.Frame();
    }

    protected static void Type(string name, string text)
    {
        App.Type(name, text);
        EngineHost.Frame();
    }

    protected static string Text(string name, int k = 1)
    {
        return App.Find(name, k).GetComponent<Text>().text;
    }

    protected static bool Shown(string name, int k = 1)
    {
        try
        {
            return App.Find(name, k) != null;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    protected void Setup(params string[] names)
    {
        Tap("PlayButton");
        while (Text("PlayerNumberButtText") != names.Length.ToString()) { Tap("PlayerNumberButton"); }
        for (int i = 0; i < names.Length; i++) { Type("PlayerNameField" + (i + 1), names[i]); }
    }

    /// <summary>A game of the given players on the default 90 seconds, begun on player first.</summary>
    protected void StartGame(int first, params string[] names)
    {
        Setup(names);
        Begin(first);
    }

    protected void StartCustomGame(string seconds, params string[] names)
    {
        Setup(names);
        Tap("TimeButton");
        Type("TimeField", seconds);
        Begin(0);
    }

    private static void Begin(int first)
    {
        Tap("ContinueButton");
        Tap("StartToggle" + (first + 1));
        Tap("StartButton");
    }

    /// <summary>Ends the round and taps each player's tiles (by tile number), then submits them.</summary>
    protected static void ScoreRound(params int[][] tiles)
    {
        Tap("EndRoundButton");
        Tap("TimerPopupConfirmButton");
        foreach (int[] playerTiles in tiles)
        {
            foreach (int tile in playerTiles) { Tap("Tile" + tile); }
            Tap("SubmitButton");
        }
    }
}
