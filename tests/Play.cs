using System;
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

    /// <summary>A fresh scene, started, then the commands; returns what they printed.</summary>
    public static string Fresh(params string[] commands)
    {
        Singleton2<CubeManager>.Instance.CleanAllCube();
        SceneBuilder.Build();
        Host.Frame();
        return Run(commands);
    }

    public static string Run(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string command in commands) Program.Run(command, output);
        return output.ToString();
    }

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
