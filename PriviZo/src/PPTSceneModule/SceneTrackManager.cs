/*
 * Loads camera points and PPT points from two JSON files in one folder and pairs them by position
 * into SceneTrack entries, which callers then read by index. The PPT file also sets the isWorld
 * and Version fields each time it is read. Load adds to the existing tracks instead of replacing
 * them, so Clear is called before loading a new pair of files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using SylaTec;

namespace PriviZo.PPTSceneModule
{
    public class SceneTrackManager
    {
        private List<SceneTrack> _sceneTrackSet = new List<SceneTrack>();
        
        /// <summary>
        /// Used only by the double-checked creation in Instance.
        /// </summary>
        private static object locker = new object();
        private static SceneTrackManager instance = null;

        public static SceneTrackManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new SceneTrackManager();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Set from the "isWorld" key of the PPT points file; false when the key is missing or
        /// cannot be parsed.
        /// </summary>
        public bool isWorld = false;

        /// <summary>
        /// Set from the "Version" key of the PPT points file; 0 when the key is missing or not an
        /// integer.
        /// </summary>
        public int Version = 0;

        /// <summary>
        /// Logs and returns if either file name is empty. A missing file leaves its list null, and
        /// then no tracks are added.
        /// </summary>
        public void Load(string path, string pptPointFileName, string camPointFileName)
        {
            if (string.IsNullOrEmpty(camPointFileName) || string.IsNullOrEmpty(pptPointFileName))
{
    Debug.LogError("SceneTrackManager: config name is nulll.");
    return;
}
            List<CameraPointData> camPointDatas = null;
            List<PPTPointData> pptPointDatas = null;
            try
            {
                var camPointFilePath = Path.Combine(path, camPointFileName);
                Debug.Log($"## Uni Output ## cls:SceneTrackManager func:Load info:cam Point Path {camPointFilePath}");
                if (File.Exists(camPointFilePath))
                {
                    camPointDatas = LoadCamPoints(camPointFilePath);
                }
                
                var pptPointFilePath = Path.Combine(path, pptPointFileName);
                Debug.Log($"## Uni Output ## cls:SceneTrackManager func:Load info:cam Point Path {pptPointFilePath}");
                if (File.Exists(pptPointFilePath))
                {
                    pptPointDatas = LoadPPTPoints(pptPointFilePath);
                }
                
                // Pairs by index over the PPT list, so the i-th PPT point goes with the i-th
                // camera point. An exception, for example from a shorter camera list, is logged,
                // and the pairs added before it remain.
                if (pptPointDatas != null && camPointDatas != null)
                {
                    for (var i = 0; i < pptPointDatas.Count; i++)
                    {
                        var sceneTrack = new SceneTrack();
                        sceneTrack.CamPoint = camPointDatas[i];
                        sceneTrack.PPTPoint = pptPointDatas[i];
                        // Skips a track only when the list already holds an equal one by
                        // SceneTrack's equality.
                        if (_sceneTrackSet != null && !_sceneTrackSet.Contains(sceneTrack))
                        {
                            _sceneTrackSet.Add(sceneTrack);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

        }

        public void Clear()
        {
            if (_sceneTrackSet != null)
            {
                _sceneTrackSet.Clear();
            }
        }
        
        /// <summary>
        /// Returns null for a negative index or one at or beyond the count.
        /// </summary>
        public SceneTrack GetSceneTrack(int index)
        {
            SceneTrack sceneTrack = null;
            if (index >= 0)
            {
                lock (_sceneTrackSet)
                {
                    if (index < _sceneTrackSet.Count)
                    {
                        sceneTrack = _sceneTrackSet[index];
                    }
                }
            }
            return sceneTrack;
        }

        public int GetSceneTrackCount()
        {
            int count = -1;
            lock (_sceneTrackSet)
            {
                count = _sceneTrackSet.Count;
            }

            return count;
        }

        /// <summary>
        /// Reads the "PathPointInfos" array; a parse error is logged and the points read so far are
        /// returned. The flags are read outside the try, so they are updated even then.
        /// </summary>
        private List<PPTPointData> LoadPPTPoints(string path)
        {
            var pptPointDatas = new List<PPTPointData>();
            if (!string.IsNullOrEmpty(path))
            {
                JToken jToken = null;
                var jObj = JsonHelper.ParseConfig(path);
                try
                {
                    if (jObj != null && jObj.TryGetValue("PathPointInfos", out jToken))
                    {
                        JArray jArray = JArray.Parse(jToken.ToString());
                        if (jArray != null)
                        {
                            for (var i = 0; i < jArray.Count; i++)
                            {
                                var pptPointData = new PPTPointData();
                                pptPointData.Parse(jArray[i].ToObject<JObject>());
                                if (pptPointDatas != null && !pptPointDatas.Contains(pptPointData))
                                {
                                    pptPointDatas.Add(pptPointData);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }

                isWorld = false;
                // A JSON true gives the token text "True", which Boolean.TryParse accepts without
                // regard to case; a failed parse leaves isWorld false.
                if (jObj != null && jObj.TryGetValue("isWorld", out jToken))
                {
                    Boolean.TryParse(jToken.ToString(), out isWorld);
                }
                
                Version = 0;
                if (jObj != null && jObj.TryGetValue("Version", out jToken))
                {
                    // A token of 2 gives "2", which parses to Version 2; text that is not an
                    // integer leaves Version 0.
                    Int32.TryParse(jToken.ToString(), out Version);
                }
            }

            return pptPointDatas;
        }

        /// <summary>
        /// Reads the "CamPointInfos" array into CameraPointData items and skips any equal to one
        /// already read. Errors are logged and the list built so far is returned, which may be
        /// empty.
        /// </summary>
        private List<CameraPointData> LoadCamPoints(string path)
        {
            var camPointDatas = new List<CameraPointData>();
            if (!string.IsNullOrEmpty(path))
            {
                try
                {
                    JToken jToken = null;
                    var jObj = JsonHelper.ParseConfig(path);
                    if (jObj != null && jObj.TryGetValue("CamPointInfos", out jToken))
                    {
                        JArray jArray = JArray.Parse(jToken.ToString());
                        if (jArray != null)
                        {
                            for (var i = 0; i < jArray.Count; i++)
                            {
                                var camPointData = new CameraPointData();
                                camPointData.Parse(jArray[i].ToObject<JObject>());

                                if (camPointDatas != null && !camPointDatas.Contains(camPointData))
                                {
                                    camPointDatas.Add(camPointData);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            return camPointDatas;
        }
    }
}
