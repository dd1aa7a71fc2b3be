/*
 * Loads a Unity asset bundle from disk and registers its shared materials and fallback textures in
 * ObjectPool. Each StringDefine name is both the asset name in the bundle and the pool key. After
 * registration, the bundle itself is unloaded, while the loaded objects stay alive through the
 * pool. If the bundle can't be opened, an error is logged and nothing is added to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.AssimpTriLib
{
    public class AssimpComponent
    {
        public void Initialize(string assetBundlePath)
        {
            LoadAssetBundle(assetBundlePath);
        }

        private static void LoadAssetBundle(string textAssetBundlePath)
        {
            Debug.Log("AssimpComponent AssetBundle Path: " + textAssetBundlePath);

            if (textAssetBundlePath.StartsWith("file://"))
            {
                textAssetBundlePath = textAssetBundlePath.Remove(0, 7);
            }

            var fileAssetBundle = AssetBundle.LoadFromFile(textAssetBundlePath);
            if (fileAssetBundle == null)
            {
                Debug.LogError("Asset bundle is null.");
            }
            else
            {
                ObjectPool<Material>.Add(StringDefine.StandardMaterial, fileAssetBundle.LoadAsset<Material>(StringDefine.StandardMaterial));
                ObjectPool<Material>.Add(StringDefine.StandardSpecularMaterial, fileAssetBundle.LoadAsset<Material>(StringDefine.StandardSpecularMaterial));
                ObjectPool<Material>.Add(StringDefine.StandardBaseAlphaMaterial, fileAssetBundle.LoadAsset<Material>(StringDefine.StandardBaseAlphaMaterial));
                ObjectPool<Material>.Add(StringDefine.StandardSpecularAlphaMaterial, fileAssetBundle.LoadAsset<Material>(StringDefine.StandardSpecularAlphaMaterial));
                ObjectPool<Material>.Add(StringDefine.StandardBaseCutoutMaterial, fileAssetBundle.LoadAsset<Material>(StringDefine.StandardBaseCutoutMaterial));
                ObjectPool<Material>.Add(StringDefine.StandardSpecularCutoutMaterial, fileAssetBundle.LoadAsset<Material>(StringDefine.StandardSpecularCutoutMaterial));

                ObjectPool<Texture2D>.Add(StringDefine.NotFoundTexture, fileAssetBundle.LoadAsset<Texture2D>(StringDefine.NotFoundTexture));
                ObjectPool<Texture2D>.Add(StringDefine.NormalBase, fileAssetBundle.LoadAsset<Texture2D>(StringDefine.NormalBase));

                // Assets referenced by the pool are not unused, so they survive this sweep.
                Resources.UnloadUnusedAssets();
                // Passing false frees the bundle's data but keeps already loaded objects, which
                // keeps the pooled materials and textures valid.
                fileAssetBundle.Unload(false);
            }
        }
    }
}
