// A stand-in for Unity's Android bridge and the game's Android activity: not the real thing. Every
// call is recorded and written as a line; no ad SDK runs and nothing is shown.
using System;

namespace UnityEngine;

public class AndroidJavaObject
{
    internal static readonly AndroidJavaObject activity = new();

    internal AndroidJavaObject() { }

    public void Call(string methodName, params object[] args) => Record(methodName, args);

    /// <summary>
    /// Answers what the host set in Engine.ActivityAnswers for that method, else default.
    /// </summary>
    public T Call<T>(string methodName, params object[] args)
    {
        Record(methodName, args);
        return Engine.ActivityAnswers.TryGetValue(methodName, out var answer) ? (T)answer : default;
    }

    static void Record(string methodName, object[] args)
    {
        var call = $"{methodName}({string.Join(", ", args)})";
        Engine.ActivityCalls.Add(call);
        Console.WriteLine("activity: " + call);
    }
}

public class AndroidJavaClass : AndroidJavaObject
{
    public AndroidJavaClass(string className) { }

    /// <summary>
    /// UnityPlayer's currentActivity: the one activity.
    /// </summary>
    public T GetStatic<T>(string fieldName) => (T)(object)activity;
}
