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
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, Vector2> _textureScales = new Dictionary<string, Vector2>();
        internal Renderer _owner;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
            _textures = new Dictionary<string, Texture>(source._textures);
            _textureScales = new Dictionary<string, Vector2>(source._textureScales);
        }

        public Shader shader { get; set; }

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

        // A float never set reads as 0, a texture as null, a texture scale as (1, 1).
        public float GetFloat(string propertyName)
        {
            float f;
            return _floats.TryGetValue(propertyName, out f) ? f : 0f;
        }

        public void SetFloat(string propertyName, float value)
        {
            _floats[propertyName] = value;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return _textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            _textures[propertyName] = texture;
        }

        public Vector2 GetTextureScale(string propertyName)
        {
            Vector2 scale;
            return _textureScales.TryGetValue(propertyName, out scale) ? scale : Vector2.one;
        }

        public void SetTextureScale(string propertyName, Vector2 scale)
        {
            _textureScales[propertyName] = scale;
        }
    }
}
