using System.IO;
using UnityEngine;

namespace RallaTor.Scripts.Core.Persistence
{
    /// <summary>
    /// The storage root: a folder of the given name under the application's persistent data path.
    /// </summary>
    public class PersistenceDirectory
    {
        public string RootPath { get; private set; }

        public void Initialize(string name)
        {
            RootPath = Path.Combine(Application.persistentDataPath, name);
            Directory.CreateDirectory(RootPath);
        }
    }
}
