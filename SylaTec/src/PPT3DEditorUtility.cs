/*
 * Holds a static, writable field naming the AB resource folder.
 */
using BestHTTP;
using UnityEngine;
using PriviZo;
using GalroRo;
using SylaTec;
using UnityEngine.Networking;

namespace SylaTec
{
    public class PPT3DEditorUtility
    {
        public static string ABFolder = "3DPPTEditor";//AB资源文件夹目录


    }
}
