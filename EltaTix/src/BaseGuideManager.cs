/*
 * Gives subclasses generic loading and saving of data of type T at a path joined onto
 * Application.streamingAssetsPath, passing the full path to JsonHelper.
 */
using UnityEngine;

using System.IO;
using SylaTec;

namespace EltaTix
{
    class BaseGuideManager
    {
        protected T GetLocalData<T>(string path)
        {
            string url = Path.Combine(Application.streamingAssetsPath, path);
            return JsonHelper.LoadConfig<T>(url);
        }

        protected void SaveLocalData<T>(T data, string path)
        {
            string url = Path.Combine(Application.streamingAssetsPath, path);
            JsonHelper.SaveConfig(data, url);
        }
    }
}
