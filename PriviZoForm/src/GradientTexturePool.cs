using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.Form
{
    /// <summary>
    /// 单元格渐变填充用的纹理缓存
    /// </summary>
    public static class GradientTexturePool
    {
        private static readonly Dictionary<string, Texture2D> _textures = new Dictionary<string, Texture2D>();

        public static void Clear()
        {
            foreach (Texture2D texture in _textures.Values)
            {
                Object.Destroy(texture);
            }
            _textures.Clear();
        }
    }
}
