/*
 * Holds one texture load request: an index and a path, plus the callbacks for the loaded texture
 * and for download progress, which both receive that index.
 */
using System;
using UnityEngine;

namespace EltaTix
{
public class TextureTask
{
    public int Index;

    public string Path;

    /// <summary>
    /// Starts false and is never set in this class, so the code that runs the task must mark it as
    /// started.
    /// </summary>
    public bool bStartDownload = false;

    //纹理加载完成的mainThread回调
    public Action< int,string/*path*/,Texture2D,/*progress*/float>        TaskCallback;

    //下载进度回调
    public Action<int, float>           ProgressCallback; 

    public TextureTask(int index, string path, Action< int/*index*/, string/*path*/, Texture2D /*texture*/,float /*progress*/> callback,Action<int,float> progressCallback)
    {
        Index = index;
        Path = path;
        TaskCallback = callback;
        ProgressCallback = progressCallback;
    }
}
}
