// A stand-in for Unity's objects, components and behaviours, particles and colliders: not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

#pragma warning disable 660, 661
public class Object
{
    public string name;

    internal virtual bool destroyed => false;

    /// <summary>
    /// Unity's null: a destroyed object equals null.
    /// </summary>
    public static bool operator ==(Object a, Object b) => (a is null || a.destroyed) ? (b is null || b.destroyed) : ReferenceEquals(a, b);

    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>
    /// A GameObject goes at the end of the frame, with its children.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject gameObject)
            Engine.doomed.Add(gameObject);
    }

    public static void DontDestroyOnLoad(Object target)
    {
        if (target is GameObject gameObject)
            gameObject.kept = true;
    }
}

public class GameObject : Object
{
    public readonly Transform transform;
    public string tag = "Untagged";
    internal readonly List<Component> components = new();
    internal bool dead, kept;

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Engine.objects.Add(this);
    }

    internal override bool destroyed => dead;

    public bool activeSelf { get; private set; } = true;

    /// <summary>
    /// Activation wakes the behaviours that have not woken yet and enables them all.
    /// </summary>
    public void SetActive(bool value)
    {
        if (activeSelf == value)
            return;
        activeSelf = value;
        if (value)
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
                Engine.Enable(behaviour);
    }

    public T AddComponent<T>() where T : Component
    {
        var component = (T)Activator.CreateInstance(typeof(T), true);
        component.gameObject = this;
        components.Add(component);
        if (activeSelf && component is MonoBehaviour behaviour)
            Engine.Enable(behaviour);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Host: calls the method of that name on each component, as the activity's UnitySendMessage
    /// and the physics engine's triggers do.
    /// </summary>
    public void SendMessage(string methodName, object value = null)
    {
        foreach (var component in components.ToArray())
            Engine.Message(component, methodName, value);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    internal override bool destroyed => gameObject.destroyed;

    public Transform transform => gameObject.transform;

    public string tag => gameObject.tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    /// <summary>
    /// Those on this object and on everything below it.
    /// </summary>
    public T[] GetComponentsInChildren<T>() => transform.Tree().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
}

public class Transform : Component
{
    public Vector3 position;
    public Vector3 eulerAngles;
    public Vector3 localScale = Vector3.one;
    internal readonly List<Transform> children = new();
    Transform parent;

    public int childCount => children.Count;

    public Transform GetChild(int index) => children[index];

    public Transform Find(string path)
    {
        Transform found = this;
        foreach (var name in path.Split('/'))
            found = found?.children.Find(child => child.gameObject.name == name);
        return found;
    }

    internal IEnumerable<Transform> Tree() => children.SelectMany(child => child.Tree()).Prepend(this);

    /// <summary>
    /// Host: the scene's hierarchy.
    /// </summary>
    public void SetParent(Transform newParent)
    {
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
    }

    internal bool isRoot => parent is null;

    public void Rotate(Vector3 eulers) => eulerAngles += eulers;

    /// <summary>
    /// Turns the position about the unit axis through point (Rodrigues' formula), and the rotation
    /// with it.
    /// </summary>
    public void RotateAround(Vector3 point, Vector3 axis, float angle)
    {
        float radians = angle * MathF.PI / 180f, cos = MathF.Cos(radians), sin = MathF.Sin(radians);
        Vector3 v = position - point;
        var cross = new Vector3(axis.y * v.z - axis.z * v.y, axis.z * v.x - axis.x * v.z, axis.x * v.y - axis.y * v.x);
        float dot = axis.x * v.x + axis.y * v.y + axis.z * v.z;
        position = point + v * cos + cross * sin + axis * (dot * (1 - cos));
        eulerAngles += axis * angle;
    }
}

public class Behaviour : Component
{
    public bool enabled = true;

    public bool isActiveAndEnabled => enabled && gameObject.activeSelf;
}

public class MonoBehaviour : Behaviour
{
    internal bool awake, started;

    public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

    public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Message(this, methodName));

    public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
}

public class RequireComponent : Attribute
{
    public RequireComponent(Type requiredComponent) { }
}

public class AddComponentMenu : Attribute
{
    public AddComponentMenu(string menuName, int order) { }
}

public class SerializeField : Attribute { }

/// <summary>
/// Plays from its creation until the host stops it.
/// </summary>
public class ParticleSystem : Component
{
    public bool enableEmission = true;
    bool playing = true;
    Color startColor = Color.white;

    public MainModule main => new MainModule { system = this };

    /// <summary>
    /// Host: the system has run its course.
    /// </summary>
    public void Stop() => playing = false;

    public void Play(bool withChildren)
    {
        foreach (var system in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
            system.playing = true;
    }

    public bool IsAlive(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>().Any(system => system.playing) : playing;

    public struct MainModule
    {
        internal ParticleSystem system;

        public Color startColor
        {
            get => system.startColor;
            set => system.startColor = value;
        }
    }
}

/// <summary>
/// No physics runs: the host delivers OnTriggerEnter2D with SendMessage.
/// </summary>
public class Collider2D : Behaviour { }
