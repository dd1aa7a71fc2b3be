/*
 * Builds one scene from a config. CreateScene makes an empty SceneRoot and asks
 * AdditivePPTSceneManager to read config.json, and each part the config reports starts an
 * AsyncLoadScene coroutine. These coroutines share the bLoading flag, so only one part load is in
 * flight at a time. Each finished part's objects are parented under SceneRoot and counted in
 * partCounter, and when the count matches the manager's part number the caller's callback receives
 * SceneRoot. The shared _duration timestamp makes every logged time the gap since the previous
 * logged event.
 */
using System.Collections;
using DefaultNamespace;
using UnityEngine;
using Object = System.Object;

public class AdditivePPTSceneController
{
    public float _duration=0;
    GameObject _sceneRoot;
    private static AdditivePPTSceneController _instance;

    private float time = 0;
    private bool bLoading = false;

    /// <summary>
    /// Counts the parts finished since the last completed scene; it is shared by every load on this
    /// instance.
    /// </summary>
    private int partCounter = 0;
    public static AdditivePPTSceneController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AdditivePPTSceneController();
            }

            return _instance;
        }
    }

 

    /**
     * create scene.
     */
    public void CreateScene(string path,System.Action<GameObject> callback)
    {
        _duration = Time.realtimeSinceStartup;
        // Each call makes a new root, and parts still loading from an earlier call go under this
        // newer root, because they read the field only when they finish.
        _sceneRoot = new GameObject("SceneRoot");
        AdditivePPTSceneManager.Instance.LoadConfig(path, "config.json",
            (code, scenePart) =>
            {
                // For example, with _duration at 10.0 and now at 12.5, time is 2.5 and _duration
                // becomes 12.5 for the next interval.
                time = Time.realtimeSinceStartup - _duration;
                _duration = Time.realtimeSinceStartup;
                Debug.Log($"## Uni Output ## cls: func: info: time duration {time} ");
                ND3DPPTCommon.Task.CreateTask(AsyncLoadScene(path,scenePart.PartData.Name, scenePart.PartData.Extension, callback),
                    true);
            },
            (code, scene) =>
            {
                time = Time.realtimeSinceStartup - _duration;
                _duration = Time.realtimeSinceStartup;
                Debug.Log($"## Uni Output ## cls: func: info: time duration {time} ");
                Debug.Log("## Uni Output ## cls:PPTSceneController func:LoadConfig info: load scene Part " +
                          scene.Data.SceneName);
            });
    }


    /**
     * relase scene controller.
     */
    public void Release()
    {
        AdditivePPTSceneManager.Instance.Release();
    }

    /**
     * load scene part asynchroniously.
     */
    public IEnumerator AsyncLoadScene(string path, string name, string ext, System.Action<GameObject> callback)
    {
        // Polls once per frame until the previous part's load callback clears the flag.
        while (bLoading)
        {
            yield return null;
        }

        bLoading = true;
        AdditivePPTSceneManager.Instance.AsyncLoadScene(path, name + "." + ext,
            (code01, info01, objs) =>
            {
                time = Time.realtimeSinceStartup - _duration;
                _duration = Time.realtimeSinceStartup;
                bLoading = false;
                for (int i = 0; i < objs.Length; i++)
                {
                    objs[i].transform.SetParent(_sceneRoot.transform);
                }

                partCounter++;
                // Completes when the count reaches the part count of the last scene in the set;
                // the reset lets the next CreateScene count from zero.
                if (AdditivePPTSceneManager.Instance.GetPartNum() == partCounter)
                {
                    if (callback != null)
                    {
                        callback(_sceneRoot);
                    }

                    partCounter = 0;
                }

                Debug.Log($"## Uni Output ## cls: func: info: time duration {time} ");
                Debug.Log($"## Uni Output ## cls: func:{code01} info:{info01} ");
            });
    }
}
