using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game as the engine would: builds the scene, runs its first frame, then reads commands
/// from FILE or standard input. Usage: Host [--scene game|benchmark03|benchmark03-textmesh] [--data DIR] [FILE]
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "game", file = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
            else if (args[i] == "--data" && i + 1 < args.Length) Application.persistentDataPath = Path.GetFullPath(args[++i]);
            else file = args[i];
        }
        if (scene != "game" && scene != "benchmark03" && scene != "benchmark03-textmesh")
        {
            Console.Error.WriteLine("unknown scene: " + scene);
            return 2;
        }
        SceneBuilder.Build(scene);
        var host = new HostCommands();
        host.Frames(1);
        using (var input = file == null ? Console.In : File.OpenText(file))
        {
            host.Run(input);
        }
        // Unity writes PlayerPrefs when the application quits.
        PlayerPrefs.Save();
        return 0;
    }
}
