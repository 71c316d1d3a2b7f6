// Stand-in for the engine's Material and Shader: inert, a material keeps the properties it was given.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        // Every shader name is found.
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public sealed class Material : Object
    {
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        internal Renderer _owner;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _colors = new Dictionary<string, Color>(source._colors);
            mainTexture = source.mainTexture;
        }

        public Shader shader { get; private set; }

        // The main colour, the "_Color" property.
        public Color color
        {
            get { return GetColor("_Color"); }
        }

        // The main texture, the "_MainTex" property.
        public Texture mainTexture { get; set; }

        // Nothing is drawn; the pass would be set up for drawing.
        public bool SetPass(int pass)
        {
            return true;
        }

        // A property never set reads as clear black.
        public Color GetColor(string propertyName)
        {
            Color c;
            return _colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f);
        }

        public void SetColor(string propertyName, Color color)
        {
            _colors[propertyName] = color;
        }
    }
}
