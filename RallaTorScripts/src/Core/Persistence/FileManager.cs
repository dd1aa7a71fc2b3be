using System.IO;
using System.Text;

namespace RallaTor.Scripts.Core.Persistence
{
    /// <summary>
    /// The file operations the persistence uses, in UTF-8; a file's folder is made when it is
    /// written.
    /// </summary>
    public class FileManager
    {
        public bool Exists(string path)
        {
            return File.Exists(path);
        }

        public void Delete(string path)
        {
            File.Delete(path);
        }

        public string ReadAllText(string path)
        {
            return File.ReadAllText(path, Encoding.UTF8);
        }

        public void WriteAllText(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text, Encoding.UTF8);
        }
    }
}
