// Stand-in for Retrofit (Unity's REST adapter, Retrofit.dll): turns a request body into text and an answer's text into the result type.
namespace Retrofit.Converter
{
    public interface Converter
    {
        T FromBody<T>(string body);
        string ToBody(object value);
    }
}
