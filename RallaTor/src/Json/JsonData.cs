using System.Collections;

namespace RallaTor.Json
{
    /// <summary>
    /// LitJson's parsed data, with the key test the plug-in asks of it.
    /// </summary>
    public class JsonData
    {
        private readonly LitJson.JsonData _data;

        internal JsonData(LitJson.JsonData data)
        {
            _data = data;
        }

        public bool IsBoolean
        {
            get { return _data.IsBoolean; }
        }

        public bool Contains(string key)
        {
            return _data.IsObject && ((IDictionary)_data).Contains(key);
        }

        public JsonData this[string key]
        {
            get
            {
                LitJson.JsonData value = _data[key];
                return value == null ? null : new JsonData(value);
            }
        }

        public static explicit operator bool(JsonData data)
        {
            return (bool)data._data;
        }

        public override string ToString()
        {
            return _data.ToString();
        }
    }
}
