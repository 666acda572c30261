// Stand-in for Unity's renderers, materials, shaders and textures: they hold their values (material
// properties in dictionaries, texture pixels in an array) and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A renderer keeps one shared material array, and the materials getter swaps each entry for a
    /// copy once, until the array is set again. Materials keep their properties in dictionaries.
    /// </summary>
    public class Renderer : Component
    {
        private Material[] shared = new Material[0];
        private bool instanced;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Always false in this stub, unlike Unity, where it is true while any camera sees the
        /// renderer.
        /// </summary>
        public bool isVisible { get { return false; } }
        /// <summary>
        /// This stub gives a zero-size box at the transform's position, unlike Unity, whose bounds
        /// enclose the rendered geometry.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { SetShared(value == null ? new Material[0] : new[] { value }); }
        }

        /// <summary>The renderer's own copies of its materials, made on first use as in Unity.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    for (int i = 0; i < shared.Length; i++)
                    {
                        if (shared[i] != null) shared[i] = new Material(shared[i]);
                    }
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
            set { SetShared(value ?? new Material[0]); }
        }

        private void SetShared(Material[] value)
        {
            shared = (Material[])value.Clone();
            instanced = false;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[2];

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, Mathf.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Shader : Object
    {
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
            foreach (var pair in source.floats) floats[pair.Key] = pair.Value;
            foreach (var pair in source.textures) textures[pair.Key] = pair.Value;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public bool HasProperty(string name) { return colors.ContainsKey(name) || floats.ContainsKey(name) || textures.ContainsKey(name); }

        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { Color value; return colors.TryGetValue(name, out value) ? value : new Color(0f, 0f, 0f, 0f); }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public float mipMapBias { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            base.width = width;
            base.height = height;
            pixels = new Color[width * height];
        }
    }
}
