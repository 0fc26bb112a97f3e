// A stand-in for Unity's UI: events, buttons, input fields, graphics, text, and the mesh that text
// effects modify. Nothing is drawn. Not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action calls;

        public void AddListener(Action call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        Action<T0> calls;

        public void AddListener(Action<T0> call) => calls += call;

        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public UnityEvent onClick = new();
    }

    public class InputField : Behaviour
    {
        public UnityEvent<string> onEndEdit = new();
    }

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material = new();

        public void SetVerticesDirty() { }
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text = "";

        public TextGenerator cachedTextGenerator => new TextGenerator { characterCountVisible = text.Count(c => !char.IsWhiteSpace(c)) };
    }

    public class Shadow : MonoBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance = new Vector2(1, -1);

        protected Shadow() { }

        public Graphic graphic => GetComponent<Graphic>();

        public bool IsActive() => isActiveAndEnabled;

        public virtual void ModifyMesh(VertexHelper vh) { }

        /// <summary>
        /// Each vertex in [start, end) leaves an unchanged copy at the end of verts, then moves by
        /// (x, y) and takes color.
        /// </summary>
        protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                var vertex = verts[i];
                verts.Add(vertex);
                vertex.position = vertex.position + new Vector3(x, y, 0);
                vertex.color = color;
                verts[i] = vertex;
            }
        }
    }

    public class VertexHelper
    {
        readonly List<UIVertex> stream = new();

        public void GetUIVertexStream(List<UIVertex> output)
        {
            output.Clear();
            output.AddRange(stream);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts) => stream.AddRange(verts);

        public void Clear() => stream.Clear();
    }
}
