using System;

namespace drabeNia.Common
{
    /// <summary>
    /// Loads an asset of the given type by its id and calls back with it, or with null.
    /// </summary>
    public interface IAssetManager
    {
        void Load(ResType resType, string guid, Action<object> completeCallback, Action<float> progressCallback = null);
    }
}
