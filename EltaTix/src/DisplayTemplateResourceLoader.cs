/*
 * Turns a resource path into a GameObject by choosing a loader from the file extension. Create
 * asks Is3DModelFile first and, on a match, hands the path to Create3DModel, which repeats the
 * same extension checks to pick between Unity asset bundles and the AssimpTriLib AssetLoader. Both
 * methods compare against the static extension list built once in the static constructor, so a
 * change to accepted formats must keep the two checks in step. An empty path, an unlisted
 * extension or a failed load all end as a null return.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using PriviZo.AssimpTriLib;

namespace EltaTix
{
    /// <summary>
    /// 素材关联类
    /// </summary>
    class DisplayTemplateResourceLoader
    {
        /// <summary>
        /// Holds lower-case extensions with their leading dot, since they are compared against
        /// lower-cased Path.GetExtension output by exact List.Contains lookups.
        /// </summary>
        static List<string> listModelFileExtensions = null;

        /// <summary>
        /// Runs once before the class is first used, so the list is filled before Is3DModelFile or
        /// Create3DModel read it.
        /// </summary>
        static DisplayTemplateResourceLoader() {
            List<string> list = new List<string>();
            list.Add(".3d");
            list.Add(".3ds");
            list.Add(".ac");
            list.Add(".3mf");
            list.Add(".ac3d");
            list.Add(".acc");
            list.Add(".amf");
            list.Add(".ase");
            list.Add(".ask");
            list.Add(".assbin");
            list.Add(".b3d");
            list.Add(".blend");
            list.Add(".bvh");
            list.Add(".cob");
            list.Add(".csm");
            list.Add(".dae");
            list.Add(".dxf");
            list.Add(".enff");
            list.Add(".fbx");
            list.Add(".glb");
            list.Add(".gltf");
            list.Add(".hmp");
            list.Add(".ifc");
            list.Add(".ifczip");
            list.Add(".irr");
            list.Add(".irrmesh");
            list.Add(".lwo");
            list.Add(".lws");
            list.Add(".lxo");
            list.Add(".md2");
            list.Add(".md3");
            list.Add(".md5anim");
            list.Add(".md5camera");
            list.Add(".md5mesh");
            list.Add(".mdc");
            list.Add(".mdl");
            list.Add(".mesh");
            // Path.GetExtension yields only the last dotted segment, so a name ending in .mesh.xml
            // is matched through the .xml entry below.
            list.Add(".mesh.xml");
            list.Add(".mot");
            list.Add(".ms3d");
            list.Add(".ndo");
            list.Add(".nff");
            list.Add(".obj");
            list.Add(".off");
            list.Add(".ogex");
            list.Add(".pk3");
            list.Add(".ply");
            list.Add(".pmx");
            list.Add(".prj");
            list.Add(".q3o");
            list.Add(".q3s");
            list.Add(".raw");
            list.Add(".scn");
            list.Add(".sib");
            list.Add(".smd");
            list.Add(".stl");
            list.Add(".stp");
            list.Add(".ter");
            list.Add(".uc");
            list.Add(".vta");
            list.Add(".x");
            list.Add(".x3d");
            list.Add(".x3db");
            list.Add(".xgl");
            list.Add(".xml");
            list.Add(".zgl");

            listModelFileExtensions = list;
        }

        /// <summary>
        /// 创建资源
        /// </summary>
        /// <param name="templateResPath"></param>
        /// <returns></returns>
        public static GameObject Create(string templateResPath)
        {
            GameObject obj = null;
            // A null or empty path skips every check and returns null.
            if (!string.IsNullOrEmpty(templateResPath))
            {
                if (Is3DModelFile(templateResPath))
                {
                    obj = Create3DModel(templateResPath);
                }
                else if (IsImageFile(templateResPath))
                {
                    obj = CreateImage(templateResPath);
                }
            }

            return obj;
        }

        static private bool Is3DModelFile(string filePath)
        {
            bool isCustomizedModel = false;
            if (!string.IsNullOrEmpty(filePath))
            {
                // Lower-casing lets "Chair.FBX" match ".fbx"; a name with no dot gives an empty
                // extension and is rejected.
                string extension = Path.GetExtension(filePath).ToLower();
                if (!string.IsNullOrEmpty(extension))
                {
                    // Asset-bundle extensions are tested separately because they are not in the
                    // list and use a different loader.
                    if (extension == ".ab" || extension == ".assetbundle")
                    {
                        isCustomizedModel = true;
                    }
                    else
                    {
                        if (listModelFileExtensions.Contains(extension))
                        {
                            isCustomizedModel = true;
                        }
                    }
                }
            }
            return isCustomizedModel;
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="filePath"></param>
        static private GameObject Create3DModel(string filePath)
        {
            GameObject loadedAsset = null;
            if (!string.IsNullOrEmpty(filePath))
            {
                string extension = Path.GetExtension(filePath).ToLower();
                if (!string.IsNullOrEmpty(extension))
                {
                    if (extension == ".ab" || extension == ".assetbundle")
                    {
                        // LoadFromFile gives null for an unreadable bundle, which leaves the
                        // result null.
                        AssetBundle assetBundle = AssetBundle.LoadFromFile(filePath);
                        if (assetBundle != null)
                        {
                            try
                            {
                                // Only the first GameObject in LoadAllAssets order is
                                // instantiated; later ones are ignored, and a bundle without one
                                // yields null.
                                UnityEngine.Object[] loadAssets = assetBundle.LoadAllAssets();
                                for (int assetIndex = 0; assetIndex != loadAssets.Length; assetIndex++)
                                {
                                    if (loadAssets[assetIndex] is GameObject)
                                    {
                                        GameObject obj = loadAssets[assetIndex] as GameObject;
                                        // Instantiate makes a scene copy, so the returned object
                                        // does not depend on the bundle once it is unloaded below.
                                        loadedAsset = GameObject.Instantiate(obj);
                                        break;
                                    }
                                }
                            }
                            catch
                            {
                            }
                            finally
                            {
                                // Unload(false) releases the bundle's file data but keeps assets
                                // already loaded; it runs in finally so the bundle is released on
                                // success and failure alike.
                                assetBundle.Unload(false);
                            }
                        }
                    }
                    else
                    {
                        if (listModelFileExtensions.Contains(extension))
                        {
                            // A fresh options object is made on each call, so the FBX scale set
                            // below never carries over to another format.
                            AssetLoaderOptions assetLoaderOptions = AssetLoaderOptions.CreateInstance();
                            using (AssetLoader assetLoader = new AssetLoader())
                            {
                                if (extension == ".fbx")
                                {
                                    // FBX models are shrunk a hundredfold: a mesh 250 units long
                                    // arrives 2.5 units long.
                                    assetLoaderOptions.Scale = 0.01f;
                                }
                                // The AssetLoader is disposed by the using block after this
                                // returns, while the loaded GameObject is kept.
                                loadedAsset = assetLoader.LoadFromFile(filePath, assetLoaderOptions, null, null);
                            }
                        }
                    }
                }
            }

            return loadedAsset;
        }

        static private bool IsImageFile(string filePath)
        {
            bool isCustomizedModel = false;
            string extension = Path.GetExtension(filePath).ToLower();

            return isCustomizedModel;
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="filePath"></param>
        static private GameObject CreateImage(string filePath)
        {
            GameObject loadedAsset = null;


            return loadedAsset;
        }
    }
}
