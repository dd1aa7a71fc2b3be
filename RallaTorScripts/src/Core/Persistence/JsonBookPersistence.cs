using System.IO;
using UnityEngine;

namespace RallaTor.Scripts.Core.Persistence
{
    /// <summary>
    /// Keeps each entry as a JSON text file under the storage root: text is written as it is,
    /// other objects as their JSON; reading gives the file's text.
    /// </summary>
    public class JsonBookPersistence : IPersistence
    {
        private readonly PersistenceDirectory _directory;
        private readonly FileManager _fileManager;

        public JsonBookPersistence(PersistenceDirectory directory, FileManager fileManager)
        {
            _directory = directory;
            _fileManager = fileManager;
        }

        private string FullPath(string relativePath)
        {
            return Path.Combine(_directory.RootPath, relativePath);
        }

        public bool IsFileExist(string relativePath)
        {
            return _fileManager.Exists(FullPath(relativePath));
        }

        public void Delete(string relativePath)
        {
            _fileManager.Delete(FullPath(relativePath));
        }

        public void Serialize(string relativePath, object data)
        {
            string text = data as string ?? JsonUtility.ToJson(data);
            _fileManager.WriteAllText(FullPath(relativePath), text);
        }

        public object Deserialize(string relativePath)
        {
            return IsFileExist(relativePath) ? _fileManager.ReadAllText(FullPath(relativePath)) : null;
        }
    }
}
