// Stand-in for Unity's engine (UnityEngine.dll): a url-encoded form for WWW posts
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public partial class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(WWW.EscapeURL(fieldName) + "=" + WWW.EscapeURL(value));
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
    }
}
