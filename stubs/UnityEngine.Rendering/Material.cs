// Stand-in for UnityEngine.Material and UnityEngine.Shader: nothing is drawn; a material holds its colour and float
// properties (by property id), its main texture and its keywords.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();

        // No shader files here: any name gives a blank shader of that name.
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_ids.TryGetValue(name, out id))
            {
                id = s_ids.Count + 1;
                s_ids[name] = id;
            }
            return id;
        }
    }

    public class Material : Object
    {
        private static readonly int s_color = Shader.PropertyToID("_Color");

        private readonly Dictionary<int, Color> _colors = new Dictionary<int, Color>();
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly HashSet<string> _keywords = new HashSet<string>();
        private Shader _shader;

        // A blank material (a placeholder).
        private Material()
        {
        }

        public Material(Shader shader)
        {
            _shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            _shader = source._shader;
            mainTexture = source.mainTexture;
            _colors = new Dictionary<int, Color>(source._colors);
            _floats = new Dictionary<int, float>(source._floats);
            _keywords = new HashSet<string>(source._keywords);
        }

        public Texture mainTexture { get; set; }

        public Color color
        {
            get
            {
                Color c;
                return _colors.TryGetValue(s_color, out c) ? c : Color.white;
            }
            set { _colors[s_color] = value; }
        }

        public void SetColor(int nameID, Color value)
        {
            _colors[nameID] = value;
        }

        public void SetFloat(int nameID, float value)
        {
            _floats[nameID] = value;
        }

        /// <summary>
        /// Keywords are only recorded in a set here; in Unity they also pick the shader variant
        /// used to draw.
        /// </summary>
        public void EnableKeyword(string keyword)
        {
            _keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword)
        {
            _keywords.Remove(keyword);
        }

        public bool IsKeywordEnabled(string keyword)
        {
            return _keywords.Contains(keyword);
        }

        // Sets the colours and floats both materials have to the blend of the two at t.
        public void Lerp(Material start, Material end, float t)
        {
            foreach (KeyValuePair<int, Color> pair in start._colors)
            {
                Color to;
                if (end._colors.TryGetValue(pair.Key, out to))
                {
                    _colors[pair.Key] = Color.Lerp(pair.Value, to, t);
                }
            }
            foreach (KeyValuePair<int, float> pair in start._floats)
            {
                float to;
                if (end._floats.TryGetValue(pair.Key, out to))
                {
                    _floats[pair.Key] = Mathf.Lerp(pair.Value, to, t);
                }
            }
        }
    }
}
