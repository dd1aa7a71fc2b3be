/*
 * Manages panoramic sphere scenes keyed by string, all through static state in
 * SceneThemePanoramaMgr. Initialize loads a sphere prefab from an asset bundle, and it must have
 * finished before any sphere is built, since CreateSphere instantiates that prefab. LoadTexture
 * either decodes the image synchronously through IlLoader or loads it in a WWW coroutine. A
 * successful load creates the key's SceneThemePanorama, sphere and three track poses, and every
 * outcome is reported through OnLoadTextureComplete. Each new set of track poses raises a shared
 * counter, which places later panoramas higher above the origin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DevIL;
using ND3DPPTCommon;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.Panorama
{
    /// <summary>
    /// One key's panorama: its sphere instance, a texture waiting to be applied, and an ordered
    /// list of track entries.
    /// </summary>
    class SceneThemePanorama : IDisposable
    {
        List<SceneThemePanoramaInfo> _panoramaInfo = new List<SceneThemePanoramaInfo>();
        string _key;
        /// <summary>
        /// Holds a texture only until SetPanoramaMaterial applies it, then is cleared.
        /// </summary>
        Texture2D _tex = null;
        GameObject _sphereModel = null;
        public GameObject SphereModel
        {
            get
            {
                return _sphereModel;
            }
            private set
            {
                _sphereModel = value;
            }
        }
        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
            }
        }

        public int TrackCount
        {
            get
            {
                return _panoramaInfo.Count;
            }
        }

        /// <summary>
        /// Returns null instead of throwing for an out-of-range index; GetTrackInfos relies on this
        /// to fill slots past TrackCount with null.
        /// </summary>
        public PanoramaSceneTrackInfo GetTrack(int index)
        {
            if (index < 0 || index >= _panoramaInfo.Count)
            {
                return null;
            }
            return _panoramaInfo[index].trackInfo;
        }

        /// <summary>
        /// Copies _key at the time of the call, so changing Key later does not change entries
        /// already added.
        /// </summary>
        public void AddTrack(PanoramaSceneTrackInfo trackinfo)
        {
            SceneThemePanoramaInfo info = new SceneThemePanoramaInfo();
            info.key = _key;
            info.trackInfo = trackinfo;
            _panoramaInfo.Add(info);
        }

        /// <summary>
        /// Unlike GetTrack, an out-of-range index throws ArgumentOutOfRangeException from
        /// List.RemoveAt.
        /// </summary>
        public void DeleteTrackInfo(int index)
        {
            _panoramaInfo.RemoveAt(index);
        }

        /// <summary>
        /// Only stores the texture and model; SetPanoramaMaterial must be called to show the
        /// texture.
        /// </summary>
        public void Init(Texture2D texture, GameObject model)
        {
            _tex = texture;
            SphereModel = model;
        }

        public void SetTexture(Texture2D texture)
        {
            _tex = texture;
        }

        public Vector3 GetPos()
        {
            return SphereModel.transform.position;
        }

        /// <summary>
        /// A non-null argument replaces the pending texture; otherwise the one given to Init or
        /// SetTexture is used. After assignment the reference is dropped and unused assets are
        /// unloaded.
        /// </summary>
        public void SetPanoramaMaterial(Texture2D texture = null)
        {
            if (texture!=null)
            {
                _tex = texture;
            }
            // A second call with no argument after a successful one ends here, because _tex was
            // cleared.
            if (_tex == null || SphereModel == null)
            {
                Debug.LogError("set Panorama texture is null");
                return;
            }
            // Reading materials gives this renderer its own material instances, so the texture
            // affects only this sphere.
            SphereModel.GetComponent<MeshRenderer>().materials[0].SetTexture("_MainTex", _tex);
            _tex = null;
            Resources.UnloadUnusedAssets();
        }

        public void Dispose()
        {
            if (_sphereModel != null)
            {
                UnityEngine.Object.DestroyImmediate(_sphereModel);
            }
            _tex = null;
        }
    }

    /// <summary>
    /// One track entry, tagged with the owning panorama's key.
    /// </summary>
    class SceneThemePanoramaInfo
    {
        public string key;
        public int trackInfoIndex;
        public PanoramaSceneTrackInfo trackInfo;
    }

    public class SceneThemePanoramaMgr
    {
        /// <summary>
        /// Used both as the sphere scale (radius 20 gives diameter 40) and in the vertical spacing
        /// between panoramas.
        /// </summary>
        public static float radius = 20;
        static float _modelRadius = 9;
        public static Vector3 originPosition = new Vector3(0, 1000, 0);
        /// <summary>
        /// Horizontal distance of each track position from the shared camera position.
        /// </summary>
        public static float trackOffset = 1.2f;
        /// <summary>
        /// Counts CreateTrackInfos calls, not live panoramas; it is never decremented, so deleting
        /// a panorama does not free its height slot.
        /// </summary>
        static int _sphereCount = 0;
        /// <summary>
        /// Pixel limits checked inclusively by CheckTextureResolution.
        /// </summary>
        public static float PanoramaHeightLimit = 8192;
        public static float PanoramaWightLimit = 8192;
        static Dictionary<string, SceneThemePanorama> _panoramas = new Dictionary<string, SceneThemePanorama>();
        /// <summary>
        /// Arguments are success, key, texture and error code; the texture is null on failure or
        /// when the key already had a sphere, and the code is -1 on success.
        /// </summary>
        public static Action<bool, string, Texture2D, int> OnLoadTextureComplete;
        private static GameObject _panoramaPrefab;
        /// <summary>
        /// Standalone Windows and macOS players load the bundle synchronously and skip loading if
        /// the prefab is already set. Every other platform always starts the WWW coroutine.
        /// </summary>
        public static void Initialize(string assetBundlePath)
        {
            if (string.IsNullOrEmpty(assetBundlePath))
            {
                throw new ArgumentException("assetBundlePath");
            }
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                if (!File.Exists(assetBundlePath))
                {
                    throw new FileNotFoundException("assetBundlePath");
                }
                if (_panoramaPrefab == null)
                {
                    AssetBundle assetBundle = AssetBundle.LoadFromFile(assetBundlePath);
                    OnInitComplete(assetBundle.LoadAsset<GameObject>("GoodSphere"));
                }
            }
            else
            {
                if (!assetBundlePath.Contains("http:") && !assetBundlePath.Contains("https:") && !assetBundlePath.Contains("file:"))
                {
                    assetBundlePath = "file://" + Path.GetFullPath(assetBundlePath);
                }
                // On this path the prefab is only set when LoasAssetBundle finishes.
                Task.CreateTask(LoasAssetBundle(assetBundlePath), true);
            }
        }

        /// <summary>
        /// Uses the bundle's main asset. Unload(false) frees the bundle but keeps assets already
        /// loaded from it. A download error is only logged, so the prefab stays unset.
        /// </summary>
        private static IEnumerator LoasAssetBundle(string path)
        {
            WWW www = new WWW(path);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                if (www.assetBundle != null && www.assetBundle.mainAsset != null)
                {
                    OnInitComplete(www.assetBundle.mainAsset as GameObject);
                    www.assetBundle.Unload(false);
                    Resources.UnloadUnusedAssets();
                }
            }
            else
            {
                Debug.LogError(www.error);
            }
        }

        /// <summary>
        /// Also throws when the main asset is not a GameObject, since the "as" cast yields null.
        /// </summary>
        private static void OnInitComplete(GameObject prefab)
        {
            _panoramaPrefab = prefab;
            if (_panoramaPrefab == null)
            {
                throw new Exception("Load panorama's assetbundle failed.");
            }
        }

        /// <summary>
        /// Makes sure the key has an entry with three tracks. Only if that entry has no sphere yet
        /// does it build one at the first track's camera position and apply tex; otherwise tex is
        /// ignored.
        /// </summary>
        public static void CreatePanorama(string key, Texture2D tex)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("key");
            }
            if (tex == null)
            {
                throw new ArgumentException("tex");
            }
            CreatePanorama(key);
            if (_panoramas.ContainsKey(key) && _panoramas[key].SphereModel == null)
            {
                var modelSphere = CreateSphere();
                // Null only when every track of the entry has been deleted. A fresh set is then
                // generated, which also raises _sphereCount.
                var trackInfos = GetTrackInfos(key);
                if (trackInfos == null)
                {
                    trackInfos = CreateTrackInfos();
                }
                // The camera position is the centre of the sphere, so the camera views it from
                // inside.
                modelSphere.transform.position = trackInfos[0].CameraPosition;
                _panoramas[key].Init(tex, modelSphere);
                _panoramas[key].SetPanoramaMaterial(null);
            }
        }

        public static bool HasPanorama(string key)
        {
            return _panoramas.ContainsKey(key);
        }

        /// <summary>
        /// A duplicate key does nothing. A new key gets its three tracks but no sphere.
        /// </summary>
        public static void CreatePanorama(string key)
        {
            if (!_panoramas.ContainsKey(key))
            {
                SceneThemePanorama panorama = new SceneThemePanorama();
                _panoramas.Add(key, panorama);
                var trackinfos = CreateTrackInfos();
                for (int i = 0; i < 3; i++)
                {
                    _panoramas[key].AddTrack(trackinfos[i]);
                }
            }
        }

        /// <summary>
        /// An unknown key is ignored.
        /// </summary>
        public static void DeletePanorama(string key)
        {
            SceneThemePanorama panorama;
            if (_panoramas.TryGetValue(key, out panorama))
            {
                panorama.Dispose();
                _panoramas.Remove(key);
            }
        }

        public static void SetPanoramaActive(string key, bool active)
        {
            SceneThemePanorama panorama;
            if(_panoramas.TryGetValue(key, out panorama))
            {
                if (panorama.SphereModel != null)
                {
                    panorama.SphereModel.SetActive(active);
                }
            }
        }
        /// <summary>
        /// The File.Exists check throws before any loading, so the load paths below start only for
        /// existing files.
        /// </summary>
        public static void LoadTexture(string path, string key)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("path", path);
            }
            // A key that already has a sphere is reported as a success with a null texture, and
            // the file is not read.
            if (_panoramas.ContainsKey(key) && _panoramas[key].SphereModel != null)
            {
                OnLoadTexSuccess(key, null);
                return;
            }
            // The ".bmp" match is case-sensitive. A '#' would start a fragment in a file URL, so
            // such paths are read directly from disk instead.
            if (path.EndsWith(".bmp") || path.Contains("#"))
            {
                LoadBmpTex(path, key);
                return;
            }
            Task.CreateTask(LoadLocalTexture(path, key), true);
        }

        /// <summary>
        /// Always returns three slots. For example, with TrackCount 2 the result is [track0,
        /// track1, null].
        /// </summary>
        public static PanoramaSceneTrackInfo[] GetTrackInfos(string key)
        {
            if (_panoramas.ContainsKey(key) && _panoramas[key].TrackCount > 0)
            {
                PanoramaSceneTrackInfo[] infos = new PanoramaSceneTrackInfo[3];
                for (int i = 0; i < 3; i++)
                {
                    infos[i] = _panoramas[key].GetTrack(i);
                }
                return infos;
            }
            return null;
        }

        /// <summary>
        /// Builds three tracks around one camera point, at yaw 0, 120 and -120. For example, with
        /// _sphereCount 2 the point is (0,1000,0) + up·2·20·9 = (0,1360,0), and the 120° track sits
        /// at that point + (1.039, 0, -0.6).
        /// </summary>
        public static PanoramaSceneTrackInfo[] CreateTrackInfos()
        {
            var offsetpos = originPosition + Vector3.up * _sphereCount * radius * _modelRadius;

            var defaultOff = new Vector3(0, 0, trackOffset);

            PanoramaSceneTrackInfo p1 = new PanoramaSceneTrackInfo();
            p1.Position = offsetpos + defaultOff;
            p1.EulerAngles = Vector3.zero;
            p1.CameraPosition = offsetpos;
            p1.CameraEulerAngles = Vector3.zero;
            p1.CameraFieldOfView = 60;

            PanoramaSceneTrackInfo p2 = new PanoramaSceneTrackInfo();
            var crot = new Vector3(0, 120, 0);
            p2.EulerAngles = crot;
            p2.Position = offsetpos + Quaternion.Euler(crot) * defaultOff;
            p2.CameraPosition = offsetpos;
            p2.CameraEulerAngles = crot;
            p2.CameraFieldOfView = 60;

            PanoramaSceneTrackInfo p3 = new PanoramaSceneTrackInfo();
            crot = new Vector3(0, -120, 0);
            p3.Position = offsetpos + Quaternion.Euler(crot) * defaultOff;
            p3.EulerAngles = crot;
            p3.CameraPosition = offsetpos;
            p3.CameraEulerAngles = crot;
            p3.CameraFieldOfView = 60;

            var result = new PanoramaSceneTrackInfo[3] { p1, p2, p3 };
            // Raised on every call, including the one from CreatePanorama(key) for each new key.
            _sphereCount++;
            return result;
        }

        /// <summary>
        /// Needs _panoramaPrefab to be set. With radius 20 the scale is (-40, 40, 40); the negative
        /// X mirrors the mesh.
        /// </summary>
        private static GameObject CreateSphere()
        {
            var sphereGroup = UnityEngine.Object.Instantiate(_panoramaPrefab);
            sphereGroup.transform.localScale = radius * 2 * new Vector3(-1, 1, 1);
            return sphereGroup;
        }

        /// <summary>
        /// Decodes synchronously. Failing to decode and any exception are both reported as VfmRead,
        /// and an oversized image as ExceedLimit. Exceptions thrown inside OnLoadTexSuccess,
        /// including from the listener, are also caught here and reported as VfmRead.
        /// </summary>
        private static void LoadBmpTex(string path, string key)
        {
            if (File.Exists(path))
            {
                try
                {
                    Texture2D tex;
                    if (IlLoader.LoadTexture2DFromByteArray(File.ReadAllBytes(path), out tex))
                    {
                        if (CheckTextureResolution(tex, key))
                        {
                            OnLoadTexSuccess(key, tex);
                        }
                    }
                    else
                    {
                        LoadTexFailed((int)ImageError.VfmRead, key);
                    }
                }
                catch
                {
                    LoadTexFailed((int)ImageError.VfmRead, key);
                }
            }
            else
            {
                LoadTexFailed((int)ImageError.VfmRead, key);
            }
        }

        static IEnumerator LoadLocalTexture(string path, string key)
        {
            var localPath = "file://" + Path.GetFullPath(path);
            WWW www = new WWW(localPath);
            yield return www;
            if (www != null && string.IsNullOrEmpty(www.error))
            {
                try
                {
                    Texture2D texture = www.texture;
                    // Unity returns an 8x8 placeholder when it cannot decode an image. A height of
                    // 8 whose raw data size differs from the file size is treated as that case,
                    // and IlLoader.CheckImageResolution supplies the error code passed to
                    // LoadTexFailed.
                    if(texture.GetRawTextureData().Length != www.bytes.Length
                        && texture.height == 8)
                    {
                        IlLoader.CheckImageResolution(www.bytes, (int errorCode) =>
                        {
                            LoadTexFailed(errorCode, key);
                        });
                    }
                    else
                    {
                        if (CheckTextureData(www.bytes, key) && CheckTextureResolution(texture, key))
                        {
                            // Compresses the texture before handing it to the panorama.
                            texture.Compress(false);
                            OnLoadTexSuccess(key, texture);
                        }
                    }
                }
                catch (Exception)
                {
                    LoadTexFailed((int)ImageError.VfmRead, key);
                    throw;
                }
            }
            else
            {
                LoadTexFailed((int)ImageError.VfmRead, key);
            }
            www.Dispose();
        }

        /// <summary>
        /// Differs from LoadLocalTexture in three ways: the path is used as given without
        /// GetFullPath, resolution is not checked, and CreatePanorama is called directly without
        /// the success callback.
        /// </summary>
        static IEnumerator LoadFileTexture(string path, string key)
        {
            var localPath = "file://" + path;
            WWW www = new WWW(localPath);
            yield return www;
            if (www != null && string.IsNullOrEmpty(www.error))
            {
                if (CheckTextureData(www.bytes, key))
                {
                    www.texture.Compress(false);
                    CreatePanorama(key, www.texture);
                }
            }
            else
            {
                LoadTexFailed((int)ImageError.VfmRead, key);
            }
            www.Dispose();
        }

        /// <summary>
        /// Inclusive limits: an 8192-pixel side passes, 8193 fails.
        /// </summary>
        static bool CheckTextureResolution(Texture2D tex, string key)
        {
            if (tex.height > PanoramaHeightLimit || tex.width > PanoramaWightLimit)
            {
                LoadTexFailed((int)ImageError.ExceedLimit, key);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rejects null data and data of zero or one byte.
        /// </summary>
        static bool CheckTextureData(byte[] data, string key)
        {
            if (data == null || data.Length <= 1)
            {
                LoadTexFailed((int)ImageError.VfmRead, key);
                return false;
            }
            else
            {
                return true;
            }
        }

        static void LoadTexFailed(int result, string key)
        {
            InvokeLoadTextureComplete(false, key, null, result);
        }

        /// <summary>
        /// A null tex means the key already had a sphere; success is still reported.
        /// </summary>
        static void OnLoadTexSuccess(string key, Texture2D tex)
        {
            if (tex != null)
            {
                CreatePanorama(key, tex);
            }
            InvokeLoadTextureComplete(true, key, tex, -1);
        }

        /// <summary>
        /// With no listener attached, results are silently dropped.
        /// </summary>
        static void InvokeLoadTextureComplete(bool success, string key, Texture2D tex, int errorCode)
        {
            if (OnLoadTextureComplete != null)
            {
                OnLoadTextureComplete(success, key, tex, errorCode);
            }
        }
    }

    /// <summary>
    /// A track's own pose (Position, EulerAngles) together with the camera pose and field of view
    /// that go with it.
    /// </summary>
    public class PanoramaSceneTrackInfo
    {
        public Vector3 CameraEulerAngles;
        public float CameraFieldOfView;
        public Vector3 CameraPosition;
        public Vector3 EulerAngles;
        public Vector3 Position;
    }   
}
