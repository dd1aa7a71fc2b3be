using DG.Tweening;
using PriviZo.FlyingText3D;
using UnityEngine;

namespace PriviZo.DynamicNumber
{
    /// <summary>
    /// 一位数字的滚动：容器、目标位置和交替显示的两段文字
    /// </summary>
    internal class DislocationAnimationData
    {
        public Transform tran;
        public float moveTime;
        public float targetYPosition;
        public Ease ease;
        public bool isMoveUp;
        public TextObjectInfo showingText;
        public TextObjectInfo willShowText;
        public float workHeight;
        public int showingIndex;
        public int willShowingIndex = -1;
    }
}
