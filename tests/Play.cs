using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using EngineHost;
using Xunit;

// The project's singletons live for the whole test process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the player's scene in this process, or the player itself as a process with its own save folder.</summary>
public static class Play
{
    [ModuleInitializer]
    internal static void UseEmptySaveFolder()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", NewFolder());
    }

    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "merge-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>A fresh scene with empty piles, started, then the commands; returns all that was printed.</summary>
    public static string Fresh(params string[] commands)
    {
        PlayerInfo info = Singleton2<StaticData>.Instance.GetPlayerInfo();
        if (info != null) info.BallInfo.CubeDataList = info.CubeInfo.CubeDataList = info.CubeSZInfo.CubeDataList = null;
        Singleton2<CubeManager>.Instance.CleanAllCube();
        return Capture(() =>
        {
            SceneBuilder.Build();
            Host.Frame();
        }) + Run(commands);
    }

    public static string Run(params string[] commands) =>
        Capture(() => { foreach (string command in commands) Program.Run(command, Console.Out); });

    static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    public static ModelInfo Mode(GameType type)
    {
        Singleton2<StaticData>.Instance.InitInfo();
        PlayerInfo info = Singleton2<StaticData>.Instance.GetPlayerInfo();
        return type == GameType.Ball ? info.BallInfo : type == GameType.Cube ? info.CubeInfo : info.CubeSZInfo;
    }

    /// <summary>Pieces to restore, as a save lists them: level, x, y.</summary>
    public static List<CubeInfo> Pile(params (int level, float x, float y)[] pieces) =>
        pieces.Select(p => new CubeInfo { level = p.level, x = p.x, y = p.y }).ToList();

    /// <summary>The pieces on the screen (held ones too), top first.</summary>
    public static List<(bool held, int level, float x, float y)> Pieces(string screen) =>
        Regex.Matches(screen, @"(piece|held) L(\d+) \((-?[\d.]+), (-?[\d.]+)\)").Cast<Match>()
            .Select(m => (m.Groups[1].Value == "held", int.Parse(m.Groups[2].Value), F(m.Groups[3].Value), F(m.Groups[4].Value))).ToList();

    static float F(string value) => float.Parse(value, CultureInfo.InvariantCulture);

    public static string Screen() => Program.Screen();

    public static string Background =>
        Singleton2<StaticData>.Instance.GetSkinInfo(Singleton2<GameData>.Instance.PlayerInfo.SelectSkinID).TexturesName;

    /// <summary>The player as a new process on the save folder, fed the commands; returns all it printed.</summary>
    public static string Process(string saveFolder, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        start.Environment["UNITY_PERSISTENT_DATA_PATH"] = saveFolder;
        using Process player = System.Diagnostics.Process.Start(start);
        player.StandardInput.Write(string.Join("\n", commands) + "\n");
        player.StandardInput.Close();
        string output = player.StandardOutput.ReadToEnd();
        player.WaitForExit();
        return output;
    }
}
