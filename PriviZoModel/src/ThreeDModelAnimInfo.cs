/*
 * Serializable description of a model and its animation clips, handed to ItemModel and then to
 * AnimationPlayer.
 */
using System.Collections.Generic;
using UnityEngine.Serialization;

namespace PriviZo.Model
{
    [System.Serializable]
    public class ThreeDModelAnimInfo
    {
        //模型标识符
        public string modelIdentifier;
        //模型标题
        public string modelTitle;
        //模型路径
        public string modelPhysicPath;
        //當前模型默認的動畫資料
        public ThreeDModelAnimItemInfo defaultAnimItem;
        //模型包含的動畫資料
        public List<ThreeDModelAnimItemInfo> animItems;
        //模型動畫總數
        public int totalAnimNum;

        public ThreeDModelAnimInfo()
        {
        }

        public ThreeDModelAnimInfo(string identifier, string title)
        {
            // Only this constructor creates animItems. The parameterless one leaves it null unless
            // a serializer fills it.
            animItems = new List<ThreeDModelAnimItemInfo>();

            modelIdentifier = identifier;
            modelTitle = title;
        }

    } // ThreeDModelAnimInfo class.
} // PriviZo namespace.
