namespace RallaTor.Json
{
    /// <summary>
    /// Parses JSON text through LitJson; empty text gives null.
    /// </summary>
    public static class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            LitJson.JsonData data = LitJson.JsonMapper.ToObject(json);
            return data == null ? null : new JsonData(data);
        }
    }
}
