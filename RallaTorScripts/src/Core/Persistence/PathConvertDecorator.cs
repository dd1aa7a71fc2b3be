using System.IO;
using PriviZo.Network.Login;

namespace RallaTor.Scripts.Core.Persistence
{
    /// <summary>
    /// Passes every entry on to the persistence it wraps under a converted path: by default in a
    /// folder of the signed-in login name.
    /// </summary>
    public class PathConvertDecorator : IPersistence
    {
        private readonly IPersistence _persistence;
        protected readonly PersistenceDirectory _persistenceDirectory;

        public PathConvertDecorator(IPersistence persistence, PersistenceDirectory persistenceDirectory)
        {
            _persistence = persistence;
            _persistenceDirectory = persistenceDirectory;
        }

        protected virtual string ConvertRelativePath(string relativePath)
        {
            return Path.Combine(LoginModule.Instance.GetUserName() ?? string.Empty, relativePath);
        }

        public bool IsFileExist(string relativePath)
        {
            return _persistence.IsFileExist(ConvertRelativePath(relativePath));
        }

        public void Delete(string relativePath)
        {
            _persistence.Delete(ConvertRelativePath(relativePath));
        }

        public void Serialize(string relativePath, object data)
        {
            _persistence.Serialize(ConvertRelativePath(relativePath), data);
        }

        public object Deserialize(string relativePath)
        {
            return _persistence.Deserialize(ConvertRelativePath(relativePath));
        }
    }
}
