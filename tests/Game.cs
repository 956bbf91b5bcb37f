using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the host does: a fresh data folder, the first scene, frames; a restart is a new
/// process on the same folders (the game's statics start over).
/// </summary>
public static class Game
{
    public const float dt = 1 / 30f;
    public static string data, cloud;

    public static void Start(string dataFolder = null, string cloudFolder = null)
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        data = dataFolder ?? Path.Combine(dir, "data");
        cloud = cloudFolder ?? Path.Combine(dir, "cloud");
        Launch();
    }

    public static void Restart()
    {
        if (!Player.quitting)
            Do(Application.Quit);
        Launch();
    }

    static void Launch()
    {
        Player.Reset();
        ResetStatics();
        Player.dataFolder = data;
        Firebase.FirebaseApp.cloudFolder = cloud;
        Program.Start();
        Wait(1);
    }

    static System.Collections.Generic.Dictionary<FieldInfo, object> statics;

    /// <summary>
    /// A new process: every static of the game back to its first value, collections empty.
    /// </summary>
    static void ResetStatics()
    {
        if (statics == null)
            statics = typeof(Globals).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
        foreach (var s in statics)
        {
            object v = s.Value;
            if (v is Array a)
                v = a.Clone();
            else if (v != null && !(v is string) && !v.GetType().IsValueType && v.GetType().GetConstructor(Type.EmptyTypes) != null)
                v = Activator.CreateInstance(v.GetType());
            s.Key.SetValue(null, v);
        }
    }

    /// <summary>A player's action, run inside a frame as a tap is.</summary>
    public static void Do(Action a) { Player.Run(0, dt, a); Player.Run(0, dt); }

    public static void Send(string obj, string method, object arg = null) =>
        Do(() => { if (arg == null) GameObject.Find(obj).SendMessage(method); else GameObject.Find(obj).SendMessage(method, arg); });

    public static void Wait(float seconds) => Player.Run(seconds, dt);

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>The text of every active label, one a line, as the host's show prints it.</summary>
    public static string Screen() => string.Join("\n", UnityEngine.Object.FindObjectsOfType<Text>()
        .Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)).Select(t => t.text));

    public static string Label(string name) => GameObject.Find(name).GetComponent<Text>().text;

    public static void FinishTutorial() => Send("TutorialManager", "Yes");
}
