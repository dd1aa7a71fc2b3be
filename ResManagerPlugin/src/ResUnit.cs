using UnityEngine;

namespace ResManagerPlugin
{
    /// <summary>
    /// One asset loaded from a bundle, by the key it was asked for.
    /// </summary>
    public class ResUnit
    {
        public string Key;

        public Object ResObj;
    }
}
