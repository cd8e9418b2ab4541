using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: registers the scenes, loads one (Menu unless named), runs the loop for some seconds
/// of game time, and prints what the scripts logged and which panels are active at the end.
/// Usage: dotnet run --project host [Scene] [seconds]
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "Menu";
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 3f;
        GameHost.Setup(Path.Combine(Environment.CurrentDirectory, "data"));
        Engine.ThrowExceptions = false;
        Engine.LoadScene(scene);
        Engine.Run(seconds);
        Console.WriteLine("Active panels after " + seconds.ToString(CultureInfo.InvariantCulture) + " s:");
        foreach (var go in Engine.Objects.Where(g => g.activeInHierarchy && (g.name.EndsWith("Panel") || g.name.EndsWith("Window"))))
            Console.WriteLine("  " + go.name);
        return Engine.Log.Any(l => l.StartsWith("Exception")) ? 1 : 0;
    }
}
