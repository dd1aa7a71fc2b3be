// Stand-in for Unity's engine (UnityEngine.dll): a shader known by name (nothing is compiled); global values and keywords are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        static readonly HashSet<string> keywords = new HashSet<string>();

        // Property names the shader declares, as its view entry lists them.
        internal HashSet<string> properties = new HashSet<string>();

        public static Shader Find(string name)
        {
            Shader shader;
            if (name == null)
                return null;
            if (!found.TryGetValue(name, out shader))
                found[name] = shader = new Shader { name = name };
            return shader;
        }

        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }

        public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }

        public static void SetGlobalMatrix(string name, Matrix4x4 value) { globals[name] = value; }

        public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }

        public static void EnableKeyword(string keyword) { keywords.Add(keyword); }

        public static void DisableKeyword(string keyword) { keywords.Remove(keyword); }
    }
}
