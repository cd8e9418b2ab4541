using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: registers the scenes, loads one (Menu unless named), runs the loop for some seconds
/// of game time, and prints what the scripts logged, each shown text as it changes (the loading
/// progress, the HUD) and which panels are active at the end.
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
        var shown = new System.Collections.Generic.Dictionary<UnityEngine.UI.Text, string>();
        for (int frame = 0; frame * Time.fixedDeltaTime < seconds - 1e-4f; frame++)
        {
            Engine.Step();
            foreach (var text in Engine.Objects.Select(g => g.GetComponent<UnityEngine.UI.Text>()).Where(t => t != null && t.text != ""))
            {
                if (shown.TryGetValue(text, out var before) && before == text.text) continue;
                shown[text] = text.text;
                Console.WriteLine(Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s  " + text.name + ": " + text.text);
            }
        }
        Console.WriteLine("Active panels after " + seconds.ToString(CultureInfo.InvariantCulture) + " s:");
        foreach (var go in Engine.Objects.Where(g => g.activeInHierarchy && (g.name.EndsWith("Panel") || g.name.EndsWith("Window"))))
            Console.WriteLine("  " + go.name);
        return Engine.Log.Any(l => l.StartsWith("Exception")) ? 1 : 0;
    }
}
