using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 直接从文件读字体（不经 WWW），再读文字资源包
    /// </summary>
    public class Text3DComponent
    {
        public void Initialize(string abPath)
        {
            var fontPath = Path.Combine(Application.streamingAssetsPath, "FreetypeFont/msyh.ttf");
            if (File.Exists(fontPath))
            {
                FlyingText.Initialize(new List<byte[]> { File.ReadAllBytes(fontPath) });
            }
            else
            {
                Debug.LogError("Font not found: " + fontPath);
            }
            IEnumerator setting = Text3DSetting.InitTextSetting(abPath);
            while (setting.MoveNext())
            {
            }
        }
    }
}
