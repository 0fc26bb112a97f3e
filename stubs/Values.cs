// A stand-in for Unity's values: vectors, colours, materials, shaders and mesh vertices. Not the real
// engine.
using System.Collections.Generic;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => new Vector3(0, 0, 0);

    public static Vector3 one => new Vector3(1, 1, 1);

    public static Vector3 up => new Vector3(0, 1, 0);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    /// <summary>
    /// Unlike Unity's Lerp, t is not clamped to 0..1 here.
    /// </summary>
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1f)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static Color white => new Color(1, 1, 1);

    public static Color gray => new Color(0.5f, 0.5f, 0.5f);

    public override string ToString() => $"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})";
}

public class Material
{
    public Shader shader;
}

public class Shader
{
    static readonly Dictionary<string, Shader> found = new();

    /// <summary>
    /// Any name yields a shader, made once and then reused; Unity returns null for one it cannot
    /// find.
    /// </summary>
    public static Shader Find(string name) => found.TryGetValue(name, out var shader) ? shader : found[name] = new Shader();
}

public class TextGenerator
{
    public int characterCountVisible;
}

public struct UIVertex
{
    public Vector3 position;
    public Color color;
    public Vector2 uv1;
}
