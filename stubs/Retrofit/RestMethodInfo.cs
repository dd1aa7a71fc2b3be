// Stand-in for Retrofit (Unity's REST adapter, Retrofit.dll): one call of an attributed interface method, read from its
// attributes and arguments: the HTTP method, the URL under the base URL, and what the request carries.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Retrofit.Methods;
using Retrofit.Parameters;

namespace Retrofit
{
    public class RestMethodInfo
    {
        internal RestMethodInfo(MethodInfo method, object[] args, Converter.Converter converter)
        {
            var route = (MethodAttribute)Attribute.GetCustomAttribute(method, typeof(MethodAttribute));
            if (route == null)
                throw new ArgumentException(method.Name + " has no HTTP method attribute");
            ParameterInfo[] parameters = method.GetParameters();
            if (args.Length != parameters.Length)
                throw new ArgumentException(method.Name + " takes " + parameters.Length + " arguments, got " + args.Length);

            Method = route.Method;
            Headers = new Dictionary<string, string>();
            HeaderParameterMap = new Dictionary<string, string>();
            FieldParameterMap = new Dictionary<string, object>();
            string path = route.Path;
            var query = new StringBuilder();
            for (int i = 0; i < parameters.Length; i++)
            {
                var pathParameter = (PathAttribute)Attribute.GetCustomAttribute(parameters[i], typeof(PathAttribute));
                var queryParameter = (QueryAttribute)Attribute.GetCustomAttribute(parameters[i], typeof(QueryAttribute));
                if (pathParameter != null)
                {
                    path = path.Replace("{" + pathParameter.Name + "}", Uri.EscapeDataString(Convert.ToString(args[i])));
                }
                else if (queryParameter != null && args[i] != null)
                {
                    query.Append(query.Length == 0 && path.IndexOf('?') < 0 ? '?' : '&');
                    query.Append(Uri.EscapeDataString(queryParameter.Name)).Append('=').Append(Uri.EscapeDataString(Convert.ToString(args[i])));
                }
                else if (Attribute.IsDefined(parameters[i], typeof(BodyAttribute)))
                {
                    bodyString = converter.ToBody(args[i]);
                }
            }
            RelativeUrl = path + query;
        }

        public Method Method { get; private set; }
        public Dictionary<string, string> Headers { get; private set; }
        public Dictionary<string, string> HeaderParameterMap { get; private set; }
        public Dictionary<string, object> FieldParameterMap { get; private set; }
        public bool IsMultipart { get; private set; }
        public bool GotPart { get; private set; }
        public MultipartFile Part { get; private set; }
        public string bodyString;

        // The path with its {names} filled in, followed by the query string.
        internal string RelativeUrl { get; private set; }
    }
}
