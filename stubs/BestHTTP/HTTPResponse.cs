// Stand-in for BestHTTP (BestHTTP.dll): the answer to a request: status, headers and body,
// or the body's fragments when the request streams.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        private List<byte[]> streamedFragments;

        internal HTTPResponse(HttpWebResponse webResponse)
        {
            StatusCode = (int)webResponse.StatusCode;
            Message = webResponse.StatusDescription;
            Headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (string name in webResponse.Headers.AllKeys)
                Headers[name.ToLowerInvariant()] = new List<string>(webResponse.Headers.GetValues(name));
        }

        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        public Dictionary<string, List<string>> Headers { get; private set; }
        public byte[] Data { get; set; }
        public bool IsStreamingFinished { get; internal set; }

        public bool IsSuccess
        {
            get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
        }

        public string DataAsText
        {
            get { return Data == null ? null : Encoding.UTF8.GetString(Data); }
        }

        public string GetFirstHeaderValue(string name)
        {
            List<string> values;
            return Headers.TryGetValue(name, out values) && values.Count > 0 ? values[0] : null;
        }

        // Null when the server sent no Content-Range, i.e. it ignored the request's Range.
        public HTTPRange GetRange()
        {
            return GetFirstHeaderValue("content-range") == null ? null : new HTTPRange();
        }

        // The fragments received since the last call, or null when there are none.
        public List<byte[]> GetStreamedFragments()
        {
            lock (this)
            {
                var fragments = streamedFragments;
                streamedFragments = null;
                return fragments;
            }
        }

        // Returns true when the fragment is the first one waiting, i.e. a callback has to be raised for it.
        internal bool AddStreamedFragment(byte[] fragment)
        {
            lock (this)
            {
                bool first = streamedFragments == null;
                if (first)
                    streamedFragments = new List<byte[]>();
                streamedFragments.Add(fragment);
                return first;
            }
        }
    }
}
