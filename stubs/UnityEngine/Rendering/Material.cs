// Stand-in for Unity's engine (UnityEngine.dll): a material holding its shader, its properties by name and its keywords.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Material : Object
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();
        HashSet<string> keywords = new HashSet<string>();
        int? m_RenderQueue;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            values = new Dictionary<string, object>(source.values);
            keywords = new HashSet<string>(source.keywords);
            m_RenderQueue = source.m_RenderQueue;
        }

        public Shader shader { get; set; }

        // -1 in Unity means "the shader's queue"; Geometry (2000) stands for it here.
        public int renderQueue
        {
            get { return m_RenderQueue ?? 2000; }
            set { m_RenderQueue = value < 0 ? (int?)null : value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public bool HasProperty(string name)
        {
            return values.ContainsKey(name) || (shader != null && shader.properties.Contains(name));
        }

        T Get<T>(string name)
        {
            object v;
            return values.TryGetValue(name, out v) && v is T ? (T)v : default(T);
        }

        public void SetColor(string name, Color value) { values[name] = value; }

        public Color GetColor(string name) { return Get<Color>(name); }

        public void SetFloat(string name, float value) { values[name] = value; }

        public void SetInt(string name, int value) { values[name] = (float)value; }

        public void SetVector(string name, Vector4 value) { values[name] = value; }

        public void SetTexture(string name, Texture value) { values[name] = value; }

        public Texture GetTexture(string name) { return Get<Texture>(name); }

        public void SetTextureOffset(string name, Vector2 value) { values[name + "_Offset"] = value; }

        public void SetTextureScale(string name, Vector2 value) { values[name + "_Scale"] = value; }

        public void EnableKeyword(string keyword) { keywords.Add(keyword); }

        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
    }
}
