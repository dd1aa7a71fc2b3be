/*
 * Serializable record of one animation: its title, file path, identifier and download path.
 */
using System;
using UnityEngine.Serialization;

namespace PriviZo.Model
{
    [System.Serializable]
    public class ThreeDModelAnimItemInfo
    {
        private static string _PATHHEAD = "file://";
        //標題
        public string title;

        public string physicPath;

        //動畫物件的識別
        public string identifier;
        //动画到本地文件中的下载路径
        public string downloadPath;

        public ThreeDModelAnimItemInfo()
        {
        }


        public ThreeDModelAnimItemInfo(string title, string physicPath, string identifier, string downloadPath)
        {
            this.title = title;
            // Forward slashes become backslashes before the path is stored, so "anims/walk.fbx"
            // becomes "anims\walk.fbx". A null physicPath throws here.
            physicPath = physicPath.Replace("/", "\\");
            this.physicPath = physicPath;
            this.identifier = identifier;
            this.downloadPath = downloadPath;
        }

    }
} // PriviZo namespace.
