using Newtonsoft.Json;
using Retrofit.Converter;

namespace ResClassify.Scripts
{
    /// <summary>
    /// JSON bodies through Newtonsoft.Json; an answer that does not fit the result type is a
    /// ConversionException.
    /// </summary>
    public class DefalutConvert : Converter
    {
        public T FromBody<T>(string body)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(body);
            }
            catch (JsonException e)
            {
                throw new ConversionException(e.Message, e);
            }
        }

        public string ToBody(object value)
        {
            return JsonConvert.SerializeObject(value);
        }
    }
}
