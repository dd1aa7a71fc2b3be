/*
 * Holds the scenes read from config files and passes part loading on to AdditivePPTSceneLoader.
 * LoadConfig reads the config bytes from disk on Windows or through WWWUtility elsewhere. It
 * decodes them as UTF-8 JSON, has a new AdditivePPTScene parse them with the part callback, and
 * then appends that scene to PPTSceneSet. GetPartNum reports the part count of the most recently
 * added scene, and Release releases and clears every stored scene.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using DefaultNamespace;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using PlatformUtility = SylaTec.PlatformUtility;
using WWWUtility = PriviZo.PPTSceneModule.WWWUtility;

public class AdditivePPTSceneManager
{

    private static AdditivePPTSceneManager _instance;


    public static AdditivePPTSceneManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AdditivePPTSceneManager();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Parsed scenes in load order; GetPartNum reads only the last entry.
    /// </summary>
    public List<AdditivePPTScene> PPTSceneSet = new List<AdditivePPTScene>();

    /// <summary>
    /// Schedules the loader coroutine and returns at once; the callback later receives a code, an
    /// info string and the loaded objects.
    /// </summary>
    public void AsyncLoadScene(string path, string name, System.Action<int, string, GameObject[]> callback)
    {
        ND3DPPTCommon.Task.CreateTask(AdditivePPTSceneLoader.AsyncLoadSceneFromAB(path, name, callback), true);
    }

    public void Release()
    {
        if (PPTSceneSet != null)
        {
            for (int i = 0; i < PPTSceneSet.Count; i++)
            {
                PPTSceneSet[i].Release();
            }

            // After clearing, GetPartNum returns 0 until another config is loaded.
            PPTSceneSet.Clear();
        }
    }

    public int GetPartNum()
    {
        int partNum = 0;
        if (PPTSceneSet != null && PPTSceneSet.Count > 0)
        {
            // For example, scenes with 3 and then 5 parts give 5.
            partNum = PPTSceneSet[PPTSceneSet.Count - 1].SceneParts.Count;
        }

        return partNum;
    }


    /**
     * load ppt scene config whose path at "filePath" + "/" + "fileName";
     * The "filePath" may be a http path, or a local path (iOS and android device).
     */
    public void LoadConfig(string filePath, string fileName,
        System.Action<int, AdditivePPTScenePart> partCallback, System.Action<int, AdditivePPTScene> allCallback)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            // An empty file name returns without reading anything or invoking a callback.
            return;
        }

        string path = Path.Combine(filePath, fileName);
        try
        {
            if (PlatformUtility.IsWindows)
            {
                // On Windows a missing file is skipped with no log and no callback.
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    byte[] data = File.ReadAllBytes(path);
                    LoadConfig( partCallback, data);
                }
            }
            else
            {
                // Other platforms read through WWWUtility, which covers the http and device paths
                // described above.
                byte[] data = WWWUtility.LoadBytesSync(path);
                LoadConfig( partCallback, data);
            }
        }
        catch (System.Exception e)
        {
            // Read failures are logged with the stack trace only and are not rethrown.
            Debug.Log("## Uni Output ## cls:PPTSceneManager func:LoadConfig info: load config exception " +
                      e.StackTrace);
        }
    }


    private void LoadConfig( System.Action<int, AdditivePPTScenePart> partCallback,
        byte[] data)
    {
        // Null data is ignored without a log.
        if (data != null)
        {
            try
            {
                string str = Encoding.UTF8.GetString(data);
                Debug.Log("## Uni Output ## cls:PPTSceneManager func:LoadConfig info: json data " + str);
                if (!string.IsNullOrEmpty(str))
                {
                    JObject jsonObj = JsonConvert.DeserializeObject<JObject>(str); //Json库内部会处理Json串转换后数据类型
                    AdditivePPTScene pptScene = new AdditivePPTScene();
                    // Parse is handed partCallback; the scene is added to PPTSceneSet only after
                    // Parse returns.
                    pptScene.Parse(jsonObj, partCallback);
                    Debug.Log("## Uni Output ## cls:PPTSceneManager func:LoadConfig info: create PPT Scene " +
                              pptScene.Data.SceneName);
                    if (PPTSceneSet != null && !PPTSceneSet.Contains(pptScene))
                    {
                        PPTSceneSet.Add(pptScene);
                    }
                }
            }
            catch (System.Exception e)
            {
                // A parse failure is logged and the scene is not added.
                Debug.LogException(e);
            }
        }
    }
}
