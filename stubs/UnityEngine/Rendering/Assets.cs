// Stand-in for UnityEngine.Mesh, Material, MaterialPropertyBlock, Texture and Texture2D (Unity
// engine): assets as plain data; nothing reaches a GPU.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Bounds bounds;

        public Mesh()
        {
        }

        public Mesh(string name, Bounds bounds)
        {
            this.name = name;
            this.bounds = bounds;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string name)
        {
            this.name = name;
        }

        // A copy of `source`, as the engine makes for Renderer.material.
        public Material(Material source)
        {
            // This constructor always appends " (Instance)" to the name, unlike Unity's new
            // Material(source), which keeps the source's name and leaves that suffix to
            // Renderer.material.
            name = source.name + " (Instance)";
            color = source.color;
        }
    }

    // Per-renderer property overrides; Renderer.SetPropertyBlock keeps a copy of one.
    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out Color value) ? value : default;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float value) ? value : 0f;
        }

        public void Clear()
        {
            colors.Clear();
            floats.Clear();
        }

        internal void CopyFrom(MaterialPropertyBlock source)
        {
            Clear();
            if (source == null)
            {
                return;
            }
            foreach (KeyValuePair<string, Color> pair in source.colors)
            {
                colors[pair.Key] = pair.Value;
            }
            foreach (KeyValuePair<string, float> pair in source.floats)
            {
                floats[pair.Key] = pair.Value;
            }
        }
    }

    public class Texture : Object
    {
        public virtual int width
        {
            get { return 0; }
        }

        public virtual int height
        {
            get { return 0; }
        }
    }

    // A texture's pixels kept in memory; Apply has nothing to upload to.
    public sealed class Texture2D : Texture
    {
        private readonly Color[] pixels;
        private readonly int pixelWidth;
        private readonly int pixelHeight;

        public Texture2D(int width, int height)
        {
            pixelWidth = Math.Max(1, width);
            pixelHeight = Math.Max(1, height);
            pixels = new Color[pixelWidth * pixelHeight];
        }

        public override int width
        {
            get { return pixelWidth; }
        }

        public override int height
        {
            get { return pixelHeight; }
        }

        // Coordinates outside the texture are clamped to its edge.
        public void SetPixel(int x, int y, Color color)
        {
            pixels[Index(x, y)] = color;
        }

        public void Apply()
        {
        }

        private int Index(int x, int y)
        {
            return Math.Clamp(y, 0, pixelHeight - 1) * pixelWidth + Math.Clamp(x, 0, pixelWidth - 1);
        }
    }
}
