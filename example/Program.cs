using System;
using UnityEngine;

/// <summary>
/// The host's part of the engine: loads the scene, runs the first frame (Main starts the game), then
/// one typed command a line, and sends OnApplicationQuit at the end.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var scene = Scene.Build();
        StandIn.Frame();
        Console.WriteLine(scene.Show());
        Console.WriteLine("commands: " + Scene.Help);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0) Console.WriteLine(scene.Execute(line));
        }
        StandIn.SendQuit();
    }
}
