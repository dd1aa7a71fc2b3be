namespace RallaTor.Scripts.Core.Persistence
{
    /// <summary>
    /// Keeps the plug-in's data as files under a storage root, by relative path.
    /// </summary>
    public interface IPersistence
    {
        bool IsFileExist(string relativePath);

        void Delete(string relativePath);

        void Serialize(string relativePath, object data);

        object Deserialize(string relativePath);
    }
}
