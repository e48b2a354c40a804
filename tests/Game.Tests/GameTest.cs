using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A run of the game in its own data folder, driven by the start's typed commands; the game's static
/// fields start from their defaults, as in a new process.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Printed = new List<string>();
    protected readonly string Data = Directory.CreateTempSubdirectory("game-test-").FullName;

    protected GameTest()
    {
        PlayerLoop.Print = Printed.Add;
        PlayerLoop.Reachability = NetworkReachability.NotReachable;
        foreach (var f in typeof(Manager).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
    }

    /// <summary>Launches with these prefs kept from an earlier run.</summary>
    protected void Launch(string prefs = "{\"Training\":1}", int seed = 1)
    {
        if (prefs != null) File.WriteAllText(Path.Combine(Data, "playerprefs.json"), prefs);
        Commands.Launch(Data, seed);
    }

    /// <summary>Launches into Main and starts a run offline.</summary>
    protected void StartRun(string prefs = "{\"Training\":1}")
    {
        Launch(prefs);
        Run("wait 0.1", "press Sync _offLineMode", "press ButtonManager _startObjs", "wait 0.1");
    }

    protected void Run(params string[] lines)
    {
        foreach (var line in lines) Commands.Run(line);
    }

    protected static GameObject Obj(string name) => PlayerLoop.Named(name);
    protected static bool Shown(string name) => Obj(name) is GameObject g && g.activeInHierarchy;
    protected static bool On(string name) => Obj(name).activeSelf;
    protected static string TextOf(string name) => Obj(name).GetComponent<Text>().text;
    protected static int Count(string name) => PlayerLoop.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).Count(t => t.name == name);
    protected bool Said(string line) => Printed.Contains(line);

    public virtual void Dispose()
    {
        PlayerLoop.Print = Console.WriteLine;
        Directory.Delete(Data, true);
    }
}
