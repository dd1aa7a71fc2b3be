using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 表情图集：每个表情的名字和它在图集纹理（StringDefine.TEXTURE_EMOJI）中的 uv 区域，
    /// 读自 ThirdPlugins/3DText/emoji.json
    /// </summary>
    public static class EmojiProxy
    {
        private class Emoji
        {
            public string name;
            public float x;
            public float y;
            public float width;
            public float height;
        }

        private static List<Emoji> _emojis;

        private static List<Emoji> Emojis
        {
            get
            {
                if (_emojis == null)
                {
                    var path = Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DText/emoji.json");
                    _emojis = File.Exists(path)
                        ? JsonConvert.DeserializeObject<List<Emoji>>(File.ReadAllText(path))
                        : new List<Emoji>();
                }
                return _emojis;
            }
        }

        public static int EmojiCount()
        {
            return Emojis.Count;
        }

        public static bool GetEmojiByIndex(int index, ref string name, ref Rect uvRect)
        {
            if (index < 0 || index >= Emojis.Count)
            {
                return false;
            }
            var emoji = Emojis[index];
            name = emoji.name;
            uvRect = new Rect(emoji.x, emoji.y, emoji.width, emoji.height);
            return true;
        }
    }
}
