/*
 * Decodes encoded image bytes with the native DevIL library into Unity textures, and classifies
 * images that could not be loaded. Each call starts DevIL, creates and binds a fresh image name,
 * loads the bytes from memory, reads what it needs and deletes the image again. So no DevIL image
 * state carries over between calls. Loading converts pixels to 8-bit RGBA, copies them out of
 * native memory and uploads them to a non-mipmapped RGBA32 texture.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace DevIL
{
    internal static class IlLoader
    {
        private const int IL_ORIGIN_SET = 0x0600;
        private const int IL_ORIGIN_LOWER_LEFT = 0x0601;
        private const int IL_RGBA = 0x1908;
        private const int IL_UNSIGNED_BYTE = 0x1401;
        private const int IL_IMAGE_WIDTH = 0x0DE4;
        private const int IL_IMAGE_HEIGHT = 0x0DE5;

        private const int MaxTextureSize = 8192;

        public static bool LoadTexture2DFromByteArray(byte[] bytes, out Texture2D texture2D)
        {
            return LoadTexture2DFromByteArray(bytes, bytes.Length, out texture2D);
        }

        /// <summary>
        /// For an image the engine could not load: reports ExceedLimit when a side is over the
        /// largest texture size, else VfmRead.
        /// </summary>
        public static void CheckImageResolution(byte[] bytes, Action<int> onError)
        {
            var error = ImageError.VfmRead;
            IlInterop.ilInit();
            var imageName = IlInterop.ilGenImage();
            IlInterop.ilBindImage(imageName);
            // Only a successful load can give ExceedLimit; for example, 9000x100 does, while
            // 8192x8192 or unreadable bytes stay VfmRead.
            if (IlInterop.ilLoadL(0, bytes, bytes.Length)
                && (IlInterop.ilGetInteger(IL_IMAGE_WIDTH) > MaxTextureSize || IlInterop.ilGetInteger(IL_IMAGE_HEIGHT) > MaxTextureSize))
            {
                error = ImageError.ExceedLimit;
            }
            // The image is freed before the callback runs, so the callback sees no DevIL state.
            IlInterop.ilDeleteImages(1, ref imageName);
            onError((int)error);
        }

        public static bool LoadTexture2DFromByteArray(byte[] bytes, int length, out Texture2D texture2D)
        {
            texture2D = null;

            var success = false;
            try
            {
                IlInterop.ilInit();
                // Lower-left origin makes the first copied row the bottom one, which is the order
                // Unity's raw texture data uses.
                IlInterop.ilEnable(IL_ORIGIN_SET);
                IlInterop.ilOriginFunc(IL_ORIGIN_LOWER_LEFT);

                var imageName = IlInterop.ilGenImage();
                IlInterop.ilBindImage(imageName);

                if (IlInterop.ilLoadL(0, bytes, length))
                {
                    IlInterop.ilConvertImage(IL_RGBA, IL_UNSIGNED_BYTE);

                    var width = IlInterop.ilGetInteger(IL_IMAGE_WIDTH);
                    var height = IlInterop.ilGetInteger(IL_IMAGE_HEIGHT);

                    // Four bytes per pixel after the RGBA conversion; for example, 256x128 gives
                    // 131072 bytes.
                    var length2 = width * height * 4;
                    var data = IlInterop.ilGetData();
                    var dataBytes = new byte[length2];
                    Marshal.Copy(data, dataBytes, 0, length2);

                    texture2D = new Texture2D(width, height, TextureFormat.RGBA32, false);
                    texture2D.LoadRawTextureData(dataBytes);
                    texture2D.Apply();

                    success = true;
                }
                IlInterop.ilDeleteImages(1, ref imageName);
            }
            catch { }

            return success;
        }
    }
}
