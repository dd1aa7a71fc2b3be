using System;
using UnityEngine;

namespace drabeNia.Common
{
    /// <summary>
    /// Reads text, textures and asset bundles from a path; a failed read calls back with null.
    /// </summary>
    public interface IAssetLoader
    {
        void LoadText(string resId, Action<string> completeCb, Action<float> progressCb = null);

        void LoadTexture(string resId, Action<Texture2D> completeCb, Action<float> progressCb = null);

        void LoadAssetBundle<T>(string resId, Action<T[]> completeCb, Action<float> progressCb = null) where T : UnityEngine.Object;
    }
}
