/*
 * Loads JSON and images from Unity's StreamingAssets folder, given a path relative to it.
 * ReadJsons parses a JSON array into a JArray, ReadJson maps a JSON object onto a serializable
 * type with JsonUtility, LoadSprite wraps an image file in a Sprite, and LoadTexture returns a
 * Texture2D. ReadJsons and LoadTexture read the disk directly only when PlatformUtility reports
 * Windows and otherwise use WWWUtility's synchronous loaders, while ReadJson and LoadSprite always
 * use File IO. Missing files on the direct-read paths are logged and give null or default.
 */
using System;
using System.IO;
using SylaTec;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// 数据工具类
    /// </summary>
    internal class DataUtil
    {
        /// <summary>
        /// 读取json
        /// </summary>
        /// <param name="relaPath">相对路径（/ThirdPlugins/ContractUs/ContractUs.json）</param>
        /// <returns></returns>
        public static JArray ReadJsons(string relaPath)
        {
            string path = Path.Combine(Application.streamingAssetsPath, relaPath);
            JArray jarr = null;

            string json = string.Empty;

            if (PlatformUtility.IsWindows)
            {
                // Any open or read failure is logged and leaves json empty, so the method returns
                // null instead of throwing.
                try
                {
                    using (FileStream fs = File.Open(path, FileMode.Open, FileAccess.Read))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            json = sr.ReadToEnd();
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("读取json文件:" + path + "出错");
                    Debug.LogException(e);
                }
            }
            else
            {
                json = WWWUtility.LoadTextSync(path);
            }

            if (!string.IsNullOrEmpty(json))
            {
                // Only reached with non-empty text; malformed JSON throws here because parsing is
                // outside the try block.
                jarr = JArray.Parse(json);
            }

            return jarr;
        }

        public static T ReadJson<T>(string relaPath)
        {
            // Plain concatenation, so relaPath must begin with a separator, e.g.
            // "/ThirdPlugins/ContractUs/ContractUs.json".
            string path = Application.streamingAssetsPath + relaPath;
            T data = default(T);

            if (File.Exists(path))
            {
                using (FileStream fs = new FileStream(path, FileMode.Open))
                {
                    using (StreamReader sr = new StreamReader(fs))
                    {
                        string json = sr.ReadToEnd();
                        // JsonUtility fills public and serialized fields of T matched by name; a
                        // missing file leaves the default, null for reference types.
                        data = JsonUtility.FromJson<T>(json);
                    }
                }
            }
            else
            {
                Debug.LogError(path + ":Json文件不存在");
            }

            return data;
        }

        public static Sprite LoadSprite(string relaPath)
        {
            string path = Application.streamingAssetsPath + relaPath;
            byte[] buffer = null;
            Sprite sprite = null;


            if (File.Exists(path))
            {
                using (FileStream imgStream = new FileStream(path, FileMode.Open))
                {
                    // The buffer is sized to the stream length and filled in a single Read call.
                    buffer = new byte[imgStream.Length];
                    imgStream.Read(buffer, 0, buffer.Length);
                }

                if (buffer != null)
                {
                    // The initial 100x100 size does not matter: LoadImage resizes the texture to
                    // the decoded image's dimensions.
                    Texture2D texture = new Texture2D(100, 100);
                    texture.LoadImage(buffer);
                    // The sprite covers the whole texture, with its pivot at the bottom-left
                    // corner (normalized 0,0).
                    sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                        new Vector2(0, 0));
                }
            }
            else
            {
                Debug.LogError(path + "：图片不存在");
            }

            return sprite;
        }

        internal static Texture LoadTexture(string relaPath)
        {
            string path = Path.Combine(Application.streamingAssetsPath, relaPath);
            Texture2D texture = null;

            if (PlatformUtility.IsWindows)
            {
                byte[] buffer = null;

                if (File.Exists(path))
                {
                    using (FileStream imgStream = new FileStream(path, FileMode.Open))
                    {
                        buffer = new byte[imgStream.Length];
                        imgStream.Read(buffer, 0, buffer.Length);
                    }

                    if (buffer != null)
                    {
                        texture = new Texture2D(100, 100);
                        texture.LoadImage(buffer);
                        texture.Apply();
                    }
                }
                else
                {
                    Debug.LogError(path + "：图片不存在");
                }
            }
            else
            {
                // Other platforms skip the File.Exists check and load through WWWUtility.
                texture = WWWUtility.LoadTextureSync(path);
            }

            return texture;
        }
    }
}
