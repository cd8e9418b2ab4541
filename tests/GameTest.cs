/*
 * Gives each test a fresh engine rooted in its own temporary data folder, and removes that folder
 * on Dispose. Test parallelization is switched off for the assembly, because every test drives the
 * static Engine, GameHost and Linker. Find returns the first object whose name matches.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh engine, the scenes registered, and an empty data folder.</summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own folder; the "N"
    /// format gives 32 hex digits with no dashes.
    /// </summary>
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Engine.Echo = false;
        GameHost.Setup(DataPath);
    }

    public void Dispose()
    {
        // The engine is reset before the folder it uses is deleted.
        Engine.Reset(DataPath);
        Directory.Delete(DataPath, true);
    }

    protected static GameObject Find(string name)
    {
        // First throws when nothing matches.
        return Engine.Objects.First(g => g.name == name);
    }

    protected static T Find<T>(string name) where T : Component
    {
        return Find(name).GetComponent<T>();
    }

    protected static string[] Events()
    {
        return AppMetrica.Instance.Events.Select(e => e.Name).ToArray();
    }
}
