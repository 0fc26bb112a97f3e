// A stand-in for Unity's player loop and services: frames, messages, coroutines, Invoke, Destroy,
// time, input, settings and PlayerPrefs. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine;

/// <summary>
/// Host: the player loop, the renderer's mesh for text effects, and the activity's record.
/// </summary>
public static class Engine
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<GameObject> doomed = new();
    internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new();
    static readonly List<Coroutine> coroutines = new();
    static int frame;

    /// <summary>
    /// The activity's calls, in order, as "Method(arguments)".
    /// </summary>
    public static readonly List<string> ActivityCalls = new();

    /// <summary>
    /// What the activity answers to Call&lt;T&gt;, by method name.
    /// </summary>
    public static readonly Dictionary<string, object> ActivityAnswers = new();

    class Coroutine
    {
        public MonoBehaviour owner;
        public IEnumerator routine;
        public int frame;
        public float time;
    }

    /// <summary>
    /// One frame: Start, Update, due Invoke calls, coroutines, then the pending Destroys.
    /// </summary>
    public static void Frame(float deltaTime, params KeyCode[] keysDown)
    {
        frame++;
        Time.time += deltaTime;
        Time.deltaTime = deltaTime;
        Input.down = keysDown;
        var live = objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.awake && b.enabled).ToArray();
        foreach (var behaviour in live)
            if (!behaviour.started)
            {
                behaviour.started = true;
                Message(behaviour, "Start");
            }
        foreach (var behaviour in live)
            if (behaviour.isActiveAndEnabled)
                Message(behaviour, "Update");
        foreach (var call in invokes.ToArray())
            if (Time.time >= call.time)
            {
                invokes.Remove(call);
                if (call.owner != null)
                    Message(call.owner, call.method);
            }
        foreach (var coroutine in coroutines.ToArray())
            if (coroutine.owner == null || !coroutine.owner.gameObject.activeSelf)
                coroutines.Remove(coroutine);
            else if (frame >= coroutine.frame && Time.time >= coroutine.time)
                Step(coroutine);
        foreach (var gameObject in doomed)
            Kill(gameObject);
        doomed.Clear();
        Input.down = new KeyCode[0];
    }

    /// <summary>
    /// For tests: destroys every object, sets time to 0, empties PlayerPrefs, the activity's record
    /// and the scene's name.
    /// </summary>
    public static void Reset()
    {
        foreach (var gameObject in objects.ToArray())
            Kill(gameObject);
        doomed.Clear();
        invokes.Clear();
        coroutines.Clear();
        frame = 0;
        Time.time = Time.deltaTime = 0;
        PlayerPrefs.prefs.Clear();
        ActivityCalls.Clear();
        ActivityAnswers.Clear();
        SceneManagement.SceneManager.active = "";
    }

    /// <summary>
    /// Unity's text renderer: a mesh of 6 vertices for each visible character of a Text (one quad
    /// for another graphic), handed to each Shadow effect on the object. Gives the result.
    /// </summary>
    public static List<UIVertex> Draw(Graphic graphic)
    {
        int count = 6 * (graphic is Text text ? text.cachedTextGenerator.characterCountVisible : 1);
        var verts = new List<UIVertex>();
        for (int i = 0; i < count; i++)
            verts.Add(new UIVertex { position = new Vector3(i, 0, 0), color = graphic.color, uv1 = new Vector2(1, 1) });
        var vh = new VertexHelper();
        vh.AddUIVertexTriangleStream(verts);
        foreach (var effect in graphic.gameObject.components.OfType<Shadow>())
            effect.ModifyMesh(vh);
        vh.GetUIVertexStream(verts);
        return verts;
    }

    internal static void Enable(MonoBehaviour behaviour)
    {
        if (!behaviour.awake)
        {
            behaviour.awake = true;
            Message(behaviour, "Awake");
        }
        if (behaviour.enabled)
            Message(behaviour, "OnEnable");
    }

    /// <summary>
    /// Calls the method of that name, public or not, inherited included, and gives its result.
    /// </summary>
    internal static object Message(object target, string method, object value = null)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
            foreach (var m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == method && m.GetParameters().Length == (value == null ? 0 : 1))
                    return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, value == null ? null : new[] { value }, null);
        return null;
    }

    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        var coroutine = new Coroutine { owner = owner, routine = routine };
        coroutines.Add(coroutine);
        Step(coroutine);
    }

    static void Step(Coroutine coroutine)
    {
        if (!coroutine.routine.MoveNext())
        {
            coroutines.Remove(coroutine);
            return;
        }
        coroutine.frame = frame + 1;
        coroutine.time = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
    }

    static void Kill(GameObject gameObject)
    {
        if (gameObject.dead)
            return;
        gameObject.dead = true;
        objects.Remove(gameObject);
        gameObject.transform.SetParent(null);
        foreach (var child in gameObject.transform.children.ToArray())
            Kill(child.gameObject);
    }
}

public static class Time
{
    public static float time { get; internal set; }

    public static float deltaTime { get; internal set; }
}

public enum KeyCode
{
    Backspace = 8,
    Escape = 27
}

public static class Input
{
    internal static KeyCode[] down = new KeyCode[0];

    public static bool GetKeyDown(KeyCode key) => Array.IndexOf(down, key) >= 0;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Random
{
    static readonly System.Random random = new System.Random();

    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
}

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public static class Screen
{
    public static int sleepTimeout;
}

public static class SleepTimeout
{
    public const int NeverSleep = -1;
}

public static class Application
{
    public static int targetFrameRate;
}

public static class PlayerPrefs
{
    internal static readonly Dictionary<string, object> prefs = new();

    public static void SetInt(string key, int value) => prefs[key] = value;

    public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var value) && value is int number ? number : defaultValue;

    public static void SetString(string key, string value) => prefs[key] = value;

    public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var value) && value is string text ? text : defaultValue;
}
