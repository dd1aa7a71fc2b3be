/*
 * Loads the file-item prefab from an asset bundle into the shared ObjectPool and provides
 * name-shortening helpers for displaying files. Initialize must run before ItemExtendFile.Create,
 * which looks the prefab up in the pool under the same StringDefine key. OmitFileName splits a
 * name into stem and extension and shortens each part separately.
 */
using System.Collections.Generic;
using System.IO;
using PriviZo.DataProvider;
using UnityEngine;

namespace PriviZo.ExtendFileData
{
    public class ExtendFileDataModule
    {
        /// <summary>
        /// Caches the prefab asset, then calls Unload(false) to release the bundle while keeping
        /// the loaded asset usable.
        /// </summary>
        public static void Initialize(string assetBundlePath)
        {
            if (!string.IsNullOrEmpty(assetBundlePath))
            {
                AssetBundle ab = AssetBundle.LoadFromFile(assetBundlePath);
                if (ab != null)
                {
                    ObjectPool<GameObject>.Add(StringDefine.ITEM_PREFAB, ab.LoadAsset<GameObject>(StringDefine.ITEM_PREFAB));
                    ab.Unload(false);
                }
                else
                {
                    Debug.LogError(string.Format("ExtendFileDataModule Initialize AssetBundle load fail"));
                }
            }
            else
            {
                Debug.LogError(string.Format("ExtendFileDataModule Initialize assetBundlePath is null"));
            }
        }

        /// <summary>
        /// Example: "AVeryLongDocumentName.docx" has a 21-character stem, longer than 16, so it
        /// becomes "AVeryLongD...ame"; ".docx" is not longer than 12 and stays unchanged.
        /// </summary>
        public static string OmitFileName(string fileName)
        {
            string fileNameRefix = fileName.Substring(0, fileName.Length - Path.GetExtension(fileName).Length);

            fileNameRefix = OmitFileNameByType(10, "...", 3, fileNameRefix);

            string fileNameAfix = Path.GetExtension(fileName);
            fileNameAfix = OmitFileNameByType(9, "...", 0, fileNameAfix);

            fileName = fileNameRefix + fileNameAfix;
            return fileName;
        }

        /// <summary>
        /// Leaves names no longer than left + omitString + right unchanged. With right 0, the final
        /// Substring returns an empty string, so only the head and the "..." are kept.
        /// </summary>
        private static string OmitFileNameByType(int left, string omitString, int right, string fileName)
        {
            int minLength = left + omitString.Length + right;
            if (fileName.Length > minLength)
            {
                fileName = fileName.Substring(0, left) + omitString + fileName.Substring(fileName.Length - right);
            }
            return fileName;
        }

        /// <summary>
        /// Parses "key|value" lines, for example "txt|icon_txt". It skips lines starting with "#"
        /// and lines without exactly one "|". For duplicate keys, the later line wins.
        /// </summary>
        private static Dictionary<string, string> ReadDragFileIcon(string str)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            str = str.Replace("\r", "");
            string[] lines = str.Split(new char[] { '\n' });

            for (int i = 0; i < lines.Length; i++)
            {
                if (!lines[i].StartsWith("#"))
                {
                    string[] strs = lines[i].Split(new char[] { '|' });
                    if (strs.Length == 2)
                    {
                        dict[strs[0]] = strs[1];
                    }
                }
            }
            return dict;
        }
    }
}
