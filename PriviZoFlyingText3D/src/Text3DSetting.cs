using System;
using System.Collections;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 3D文字的默认设置，插件初始化时赋值
    /// </summary>
    public static class Text3DSetting
    {
        public static string FontName = "";
        public static float FontSize = 18;
        public static Color32 FontColor = new Color32(0, 0, 0, 255);
        public static float LineSpacing = 1;
        public static float Depth = 0.01f;
        public static float WordArtDepth = 0.01f;
        public static float WordArtTextureScale = 0.025f;
        public static float WordArtModelPaddingScale = 0.16f;
        public static float HightlightZOffset = 0.01f;
        public static float BackgroundColorZOffset = 0.2f;
        public static TextAnchor TextAnchor = TextAnchor.MiddleCenter;
        public static float TextWidth = 500;
        public static float TextHeight = 200;
        public static float PaddingWidth = 10f;
        public static float PaddingHeight = 10f;
        public static bool SeparateEdge = true;
        public static bool CanSetTagAndLayer = false;
        public static string TextLayerName = "Default";
        //可编辑的3D文字节点的标签
        public static string TextTag = "Text3D";
        //文字轮廓色、是否接收阴影、编辑时是否用3D光标、输入时是否自动调整文本框
        public static Color32 OutlineColor = new Color32(0, 0, 0, 255);
        public static bool ReceiveShadows = false;
        public static bool UseText3DCursor = true;
        public static bool InputAutoAdjustBorder = true;
        //资源路径的转换（如相对路径转成当前文件下的路径），为空时不转换
        public static Func<string, string> ConvertPath;

        public static event Action<bool> onInitComplete;

        /// <summary>
        /// 读取文字资源包中的材质和纹理，完成后通知 onInitComplete（字体是否已加载）
        /// </summary>
        public static IEnumerator InitTextSetting(string abPath)
        {
            var bundle = AssetBundle.LoadFromFile(abPath);
            if (bundle == null)
            {
                Debug.LogError("Can't load text asset bundle " + abPath);
            }
            else
            {
                foreach (var material in bundle.LoadAllAssets<Material>())
                {
                    ObjectPool<Material>.Add(material.name, material);
                }
                foreach (var texture in bundle.LoadAllAssets<Texture2D>())
                {
                    ObjectPool<Texture2D>.Add(texture.name, texture);
                }
            }
            yield return null;
            if (onInitComplete != null)
            {
                onInitComplete(FlyingText.IsInitialized);
            }
        }
    }
}
