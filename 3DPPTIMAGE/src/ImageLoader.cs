using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace _3DPPT_IMAGE
{
    /// <summary>
    /// 图片加载：读图片文件为Texture2D，超过尺寸限制的图片先经确认再加载
    /// </summary>
    public class ImageLoader : Singleton<ImageLoader>
    {
        /// <summary>
        /// The largest width or height that loads without a confirmation.
        /// </summary>
        public const int MaxSize = 4096;

        private const int NormalImage = 0;

        public Texture2D LoadTexture2D(string path, bool mipChain, TextureFormat format, bool linear, UnityAction<string> onFailed = null)
        {
            try
            {
                Texture2D texture = new Texture2D(2, 2, format, mipChain, linear);
                if (texture.LoadImage(File.ReadAllBytes(path)))
                {
                    return texture;
                }
                onFailed?.Invoke("Not an image: " + path);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                onFailed?.Invoke(e.Message);
            }
            return null;
        }

        public Vector2 GetImageSize(string path, UnityAction<string> onFailed = null)
        {
            try
            {
                using (System.Drawing.Image image = System.Drawing.Image.FromFile(path))
                {
                    return new Vector2(image.Width, image.Height);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                onFailed?.Invoke(e.Message);
            }
            return Vector2.zero;
        }

        public bool CheckSize(Vector2 size)
        {
            return size.x <= MaxSize && size.y <= MaxSize;
        }

        /// <summary>
        /// Loads the image and hands the texture to onLoaded; an image over the size limit is loaded only
        /// when confirm's answer is yes.
        /// </summary>
        public void LoadLimitedTexture2D(string path, Action<Texture2D> onLoaded, UnityAction<UnityAction<bool>, int> confirm, UnityAction<string> onFailed)
        {
            Vector2 size = GetImageSize(path, onFailed);
            if (size == Vector2.zero)
            {
                return;
            }
            if (CheckSize(size))
            {
                onLoaded?.Invoke(LoadTexture2D(path, false, TextureFormat.RGBA32, true, onFailed));
            }
            else
            {
                ConfirmInsertGif(confirm, NormalImage, path, onLoaded, true);
            }
        }

        /// <summary>
        /// Asks through confirm (with the image type); on yes onConfirmed gets the texture (or null when
        /// loadTexture is false), on no nothing happens.
        /// </summary>
        public void ConfirmInsertGif(UnityAction<UnityAction<bool>, int> confirm, int imageType, string path, Action<Texture2D> onConfirmed, bool loadTexture)
        {
            confirm?.Invoke(yes =>
            {
                if (yes)
                {
                    onConfirmed?.Invoke(loadTexture ? LoadTexture2D(path, false, TextureFormat.RGBA32, true) : null);
                }
            }, imageType);
        }
    }
}
