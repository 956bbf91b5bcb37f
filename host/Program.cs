// The start: registers the scenes, loads the first one and runs frames, reading a player's taps as
// commands from standard input (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const float frame = 1 / 30f;

    public static void Main(string[] args)
    {
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        Start();
        string line;
        while (!Player.quitting && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit")
                break;
            Run(line);
        }
        if (!Player.quitting)
            Player.Run(0, frame, () => Application.Quit());
    }

    /// <summary>
    /// Registers the scenes and loads the first one, a GameObject with StartGame, which loads "Game".
    /// </summary>
    public static void Start()
    {
        SceneManager.register("Start", () => new GameObject("StartGame").AddComponent<StartGame>());
        SceneManager.register("Game", GameScene.build);
        SceneManager.LoadScene("Start");
        Player.Run(1, frame);
    }

    /// <summary>
    /// One command: send, drag, click, key, type, wait or show.
    /// </summary>
    public static void Run(string line)
    {
        string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
            return;
        GameObject o = a.Length > 1 ? Find(a[1]) : null;
        if (o == null && a[0] != "key" && a[0] != "wait" && a[0] != "show")
        {
            Console.WriteLine("no active object " + (a.Length > 1 ? a[1] : ""));
            return;
        }
        switch (a[0])
        {
            case "send":
                Player.Run(0, frame, () => { if (a.Length > 3) o.SendMessage(a[2], Arg(o, a[2], string.Join(" ", a, 3, a.Length - 3))); else o.SendMessage(a[2]); });
                break;
            case "drag":
                Vector2 from = new Vector2(F(a[2]), F(a[3])), to = new Vector2(F(a[4]), F(a[5]));
                Player.Run(0, frame, () => Pointer<IBeginDragHandler>(o, from, Vector2.zero, (h, e) => h.OnBeginDrag(e)));
                Player.Run(0, frame, () => Pointer<IDragHandler>(o, to, to - from, (h, e) => h.OnDrag(e)));
                Player.Run(0, frame, () => Pointer<IEndDragHandler>(o, to, Vector2.zero, (h, e) => h.OnEndDrag(e)));
                break;
            case "click":
                Vector2 at = new Vector2(F(a[2]), F(a[3]));
                Player.Run(0, frame, () => Pointer<IPointerClickHandler>(o, at, Vector2.zero, (h, e) => h.OnPointerClick(e)));
                break;
            case "key":
                Input.press(a[1]);
                Player.Run(0, frame);
                break;
            case "type":
                Player.Run(0, frame, () => o.GetComponent<InputField>().text = string.Join(" ", a, 2, a.Length - 2));
                break;
            case "wait":
                Player.Run(F(a[1]), frame);
                break;
            case "show":
                foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
                    if (t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text))
                        Console.WriteLine("[" + t.name + "] " + t.text);
                break;
            default:
                Console.WriteLine("unknown command: " + a[0]);
                break;
        }
        Player.Run(0, frame);
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// An active object by name or path, NAME#N the n-th (from 1) active object of that name in
    /// hierarchy order; else a list entry, named by its script's own name field (a shop entry by its
    /// item, a monster entry by its monster), a UI object before a placed one.
    /// </summary>
    static GameObject Find(string name)
    {
        string[] nth = name.Split('#');
        if (nth.Length == 2 && int.TryParse(nth[1], out int n))
            return Tree(UnityEngine.Object.FindObjectsOfType<GameObject>().Select(g => g.transform).Where(t => t.parent == null))
                .Where(g => g.name == nth[0]).ElementAtOrDefault(n - 1);
        GameObject o = GameObject.Find(name);
        if (o != null)
            return o;
        foreach (MonoBehaviour b in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            FieldInfo f = b.GetType().GetField("name");
            if (f != null && f.FieldType == typeof(string) && (string)f.GetValue(b) == name)
            {
                if (b.transform is RectTransform)
                    return b.gameObject;
                o = o ?? b.gameObject;
            }
        }
        return o;
    }

    /// <summary>Active objects depth first, children in sibling order (the order a list shows).</summary>
    static IEnumerable<GameObject> Tree(IEnumerable<Transform> level) =>
        level.Where(t => t.gameObject.activeInHierarchy).SelectMany(t => Tree(t.Cast<Transform>()).Prepend(t.gameObject));

    /// <summary>The argument in the type the receiving method takes (an int for set(int)).</summary>
    static object Arg(GameObject o, string method, string arg)
    {
        foreach (MonoBehaviour b in o.GetComponents<MonoBehaviour>())
            foreach (MethodInfo m in b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.Name == method && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsPrimitive)
                    return Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture);
        return arg;
    }

    static void Pointer<T>(GameObject o, Vector2 position, Vector2 delta, Action<T, PointerEventData> send)
    {
        PointerEventData e = new PointerEventData(EventSystem.current) { position = position, delta = delta };
        foreach (T h in o.GetComponents<T>())
            send(h, e);
    }
}
