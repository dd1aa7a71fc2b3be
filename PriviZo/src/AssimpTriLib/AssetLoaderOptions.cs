using UnityEngine;

namespace PriviZo.AssimpTriLib
{
    /// <summary>
    /// Settings of one model import.
    /// </summary>
    public class AssetLoaderOptions : ScriptableObject
    {
        // Models carry no animation in the formats read here, so this only records the wish.
        public bool AutoPlayAnimations;

        // Every vertex position is multiplied by it.
        public float Scale = 1f;

        public static AssetLoaderOptions CreateInstance()
        {
            return CreateInstance<AssetLoaderOptions>();
        }
    }
}
