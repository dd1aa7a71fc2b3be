// Stand-in for Retrofit (Unity's REST adapter, Retrofit.dll): thrown by a converter that cannot convert an answer.
using System;

namespace Retrofit.Converter
{
    public class ConversionException : Exception
    {
        public ConversionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
