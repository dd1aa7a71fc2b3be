// Stand-in for Retrofit (Unity's REST adapter, Retrofit.dll): a file part of a multipart request.
namespace Retrofit
{
    public sealed class MultipartFile
    {
        private readonly byte[] data;

        internal MultipartFile(string field, string fileName, string mimetype, byte[] data)
        {
            Field = field;
            FileName = fileName;
            Mimetype = mimetype;
            this.data = data;
        }

        public string Field { get; private set; }
        public string FileName { get; private set; }
        public string Mimetype { get; private set; }

        public byte[] GetBinaryData()
        {
            return data;
        }
    }
}
