using System;
using System.IO;
using UnityEngine;

/// <summary>Drives the host's scenes with the same commands a user types.</summary>
static class Driver
{
    public static void Fresh(params string[] commands)
    {
        Host.Start();
        Play(commands);
    }

    public static void Play(params string[] commands)
    {
        foreach (string command in commands) Host.Run(command);
    }

    /// <summary>From a fresh start through the menu to gameplay with this truck on this level.</summary>
    public static void Drive(int truck, int level, params string[] commands)
    {
        Fresh("wait 1.1", "tap btnPlay");
        for (int i = 0; i < truck; i++) Play("tap btnTNext");
        Play("tap btnGo", "wait 0.3", "tap " + level, "wait 0.6");
        Play(commands);
    }

    public static string Output(Action act)
    {
        var old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { act(); } finally { Console.SetOut(old); }
        return writer.ToString();
    }

    public static GameObject Find(string name) => EngineHost.FindAny(name);
    public static bool Active(string name) => Find(name).activeInHierarchy;
    public static T Get<T>(string name) where T : class => Find(name).GetComponent<T>();
    public static string Pref(string key) => EngineHost.Pref(key);
}
