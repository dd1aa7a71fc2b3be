namespace HTTPModule
{
    /// <summary>
    /// Wraps one BestHTTP response; a missing response cannot be wrapped and throws. filePath is
    /// the cache file of a resumable download.
    /// </summary>
    public class NDHttpResponse
    {
        public BestHTTP.HTTPResponse response;
        public string filePath;

        public NDHttpResponse(BestHTTP.HTTPResponse response)
        {
            if (response == null)
            {
                throw new System.ArgumentNullException("response");
            }
            this.response = response;
        }

        public byte[] Data
        {
            get
            {
                return response.Data;
            }
        }
    }
}
