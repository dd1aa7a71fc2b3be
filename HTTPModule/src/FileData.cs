namespace HTTPModule
{
    /// <summary>
    /// A file to upload: the form field it goes under and its path on disk.
    /// </summary>
    public class FileData
    {
        public string Key;
        public string FilePath;

        public FileData(string key, string filePath)
        {
            Key = key;
            FilePath = filePath;
        }
    }
}
