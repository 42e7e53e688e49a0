// Stand-in for the Unity player loop, its 2D trigger physics and the keyboard, mouse and screen: sends the
// scripts their messages step by step, and reads the typed lines that stand for the devices (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static class Host
{
    public const float step_seconds = 0.02f;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    static readonly List<(Component owner, IEnumerator body, float resume_at)> routines = new List<(Component, IEnumerator, float)>();
    static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
    internal static readonly List<UnityEngine.Object> doomed = new List<UnityEngine.Object>();

    /// <summary>
    /// Empties the scene, so that a new one can be built.
    /// </summary>
    public static void clear()
    {
        objects.Clear();
        doomed.Clear();
        routines.Clear();
        touching.Clear();
        Time.time = 0;
        Input.horizontal = Input.vertical = 0;
        Input.mousePosition = Vector3.zero;
    }

    internal static IEnumerable<T> live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>();

    static bool alive(Component c) => !c.destroyed && c.gameObject.activeInHierarchy;

    /// <summary>
    /// Calls the script's own method of that name, private ones too, while its object is active.
    /// </summary>
    static void send(Component c, string message, params object[] args)
    {
        (Type, string) key = (c.GetType(), message);
        if (!methods.TryGetValue(key, out MethodInfo method))
            methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (method != null && alive(c)) method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    static void send_all(GameObject obj, string message, params object[] args) => obj.components.ToList().ForEach(c => send(c, message, args));

    /// <summary>
    /// Awake, once, to every script that is active and has not had it yet.
    /// </summary>
    internal static void wake()
    {
        foreach (Component c in live<Component>().Where(c => !c.awoken).ToList())
        {
            c.awoken = true;
            send(c, "Awake");
        }
    }

    internal static void start_coroutine(Component owner, IEnumerator body)
    {
        if (body.MoveNext()) routines.Add((owner, body, Time.time + (body.Current is WaitForSeconds wait ? wait.seconds : 0)));
    }

    /// <summary>
    /// The end of a frame: what Destroy queued is destroyed.
    /// </summary>
    static void destroy_doomed()
    {
        foreach (UnityEngine.Object o in doomed)
        {
            o.destroyed = true;
            if (o is GameObject obj) obj.components.ForEach(c => c.destroyed = true);
        }
        doomed.Clear();
        objects.RemoveAll(o => o.destroyed);
    }

    /// <summary>
    /// One frame of one fixed step: Start, FixedUpdate, the physics, Update, the coroutines that are due, then the frame's end.
    /// </summary>
    public static void step()
    {
        Time.deltaTime = step_seconds;
        wake();
        foreach (Component c in live<Component>().ToList())
        {
            if (c.started || !alive(c)) continue;
            c.started = true;
            send(c, "Start");
        }
        live<Component>().ToList().ForEach(c => send(c, "FixedUpdate"));
        physics();
        live<Component>().ToList().ForEach(c => send(c, "Update"));
        routines.RemoveAll(r => !alive(r.owner));
        foreach (var routine in routines.Where(r => r.resume_at <= Time.time + 1e-4f).ToList())
        {
            routines.Remove(routine);
            if (alive(routine.owner)) start_coroutine(routine.owner, routine.body);
        }
        destroy_doomed();
        Time.time += step_seconds;
    }

    /// <summary>
    /// Moves the bodies, then sends OnTriggerEnter2D to both objects of each pair of boxes that begin to overlap.
    /// </summary>
    static void physics()
    {
        foreach (Rigidbody2D body in live<Rigidbody2D>().ToList()) body.transform.position += (Vector3)body.velocity * step_seconds;
        List<BoxCollider2D> boxes = live<BoxCollider2D>().ToList();
        HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        for (int i = 0; i < boxes.Count; i++)
            for (int j = i + 1; j < boxes.Count; j++)
            {
                Vector3 gap = boxes[i].transform.position - boxes[j].transform.position, reach = boxes[i].half + boxes[j].half;
                if (Math.Abs(gap.x) < reach.x && Math.Abs(gap.y) < reach.y) now.Add((boxes[i], boxes[j]));
            }
        foreach ((BoxCollider2D a, BoxCollider2D b) in now.Where(pair => !touching.Contains(pair)).ToList())
        {
            if (alive(a) && alive(b)) send_all(a.gameObject, "OnTriggerEnter2D", b);
            if (alive(a) && alive(b)) send_all(b.gameObject, "OnTriggerEnter2D", a);
        }
        touching = now;
    }

    /// <summary>
    /// Runs the first frame, then one typed line after another until quit or the end of input.
    /// </summary>
    public static void run(TextReader input)
    {
        step();
        for (string line; (line = input.ReadLine()) != null && line.Trim() != "quit";) run_line(line);
    }

    public static void run_line(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        float[] n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray();
        int wanted = words[0] switch { "keys" or "mouse" => 2, "wait" => 1, "down" or "up" or "look" => 0, _ => -1 };
        if (wanted != n.Length || n.Any(float.IsNaN))
        {
            Console.WriteLine("Not a command: " + line.Trim());
            return;
        }
        switch (words[0])
        {
            case "keys":
                Input.horizontal = n[0];
                Input.vertical = n[1];
                break;
            case "mouse":
                Input.mousePosition = new Vector3(n[0], n[1]);
                break;
            case "down":
                fire(true);
                click();
                break;
            case "up":
                fire(false);
                break;
            case "wait":
                for (int k = (int)Math.Round(n[0] / step_seconds); k > 0; k--) step();
                break;
            case "look":
                look();
                break;
        }
        destroy_doomed();
    }

    /// <summary>
    /// The Input System's player input: OnFire to every script that takes it.
    /// </summary>
    static void fire(bool pressed)
    {
        InputValue value = new InputValue(pressed);
        live<Component>().ToList().ForEach(c => send(c, "OnFire", value));
    }

    /// <summary>
    /// OnMouseDown to the object whose 2D box, or else 3D box, is under the pointer.
    /// </summary>
    static void click()
    {
        Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        BoxCollider2D box = live<BoxCollider2D>().FirstOrDefault(b => Math.Abs(p.x - b.transform.position.x) <= b.half.x && Math.Abs(p.y - b.transform.position.y) <= b.half.y);
        if (box != null) send_all(box.gameObject, "OnMouseDown");
        else if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, float.MaxValue)) send_all(hit.transform.gameObject, "OnMouseDown");
    }

    /// <summary>
    /// The screen: every active Text, and each object in view that has a box, by name and screen position.
    /// </summary>
    static void look()
    {
        foreach (GameObject obj in objects.Where(o => o.activeInHierarchy).ToList())
        {
            Vector3 s = Camera.main.world_to_screen(obj.transform.position);
            Text text = obj.GetComponent<Text>();
            if (text != null) Console.WriteLine($"{obj.name}: {text.text}");
            else if ((obj.GetComponent<Collider2D>() != null || obj.GetComponent<Collider>() != null) && s.x >= 0 && s.y >= 0 && s.x <= Screen.width && s.y <= Screen.height)
                Console.WriteLine($"{obj.name} at {s.x:0}, {s.y:0}");
        }
    }
}
