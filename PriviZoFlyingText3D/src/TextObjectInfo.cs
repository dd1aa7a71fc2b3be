using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 生成的3D文字物体上记录其文字信息和排版尺寸
    /// </summary>
    public class TextObjectInfo : MonoBehaviour
    {
        public TextInfo textInfo;
        public float realWidth;
        public float realHeight;
        public Vector2 minSize;
        public Padding padding;

        public string text
        {
            get { return textInfo == null ? null : textInfo.text; }
        }

        public float height
        {
            get { return realHeight; }
        }

        public float fontSize
        {
            get { return textInfo.size; }
        }

        public Justify justify
        {
            get { return textInfo.paragraphExtend.justify; }
        }

        public float maxWidth
        {
            get { return textInfo.maxWidth; }
            set { textInfo.maxWidth = value; }
        }

        /// <summary>
        /// 鼠标射线是否落在文字框内（框以物体为中心，可含内边距）
        /// </summary>
        public bool MouseIsInText(bool includePadding = false)
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                return false;
            }
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            Vector3 normal = transform.forward;
            float facing = Vector3.Dot(ray.direction, normal);
            float distance = Mathf.Approximately(facing, 0) ? -1f : Vector3.Dot(transform.position - ray.origin, normal) / facing;
            if (distance < 0)
            {
                return false;
            }
            Vector3 local = transform.InverseTransformPoint(ray.origin + ray.direction * distance);
            float halfWidth = (GetTextBoxWidth() - padding.Horizontal) * 0.5f;
            float halfHeight = (GetTextBoxHeight() - padding.Vertical) * 0.5f;
            if (includePadding && padding != null)
            {
                halfWidth += padding.Horizontal * 0.5f;
                halfHeight += padding.Vertical * 0.5f;
            }
            return Mathf.Abs(local.x) <= halfWidth && Mathf.Abs(local.y) <= halfHeight;
        }

        //排版后的各行，以及网格相对文本框中心的偏移
        public List<LineInfo> lineInfos = new List<LineInfo>();
        public Vector3 addPos;

        public TextDirection textDirection
        {
            get { return textInfo.textDirection; }
        }

        public float width
        {
            get { return realWidth; }
        }

        public float GetTextBoxWidth()
        {
            return textInfo.textWidth;
        }

        public float GetTextBoxHeight()
        {
            return textInfo.textHeight;
        }

        /// <summary>
        /// 鼠标处的字符：wordInfo 为鼠标所在行里离鼠标最近的字符（没有时为 null），
        /// isMousePositionWord 为鼠标是否正落在该字符上
        /// </summary>
        public class MouseWordInfo
        {
            public WordInfo wordInfo;
            public bool isMousePositionWord;
        }

        /// <summary>
        /// 鼠标射线落到的字符；trans 为文字网格所在的节点
        /// </summary>
        public MouseWordInfo GetMouseWord(Transform trans)
        {
            var result = new MouseWordInfo();
            Camera camera = Camera.main;
            if (camera == null || trans == null)
            {
                return result;
            }
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            Vector3 normal = trans.forward;
            float facing = Vector3.Dot(ray.direction, normal);
            if (Mathf.Approximately(facing, 0))
            {
                return result;
            }
            float distance = Vector3.Dot(trans.position - ray.origin, normal) / facing;
            Vector3 local = trans.InverseTransformPoint(ray.origin + ray.direction * distance) - addPos;
            float nearest = float.MaxValue;
            foreach (var lineInfo in lineInfos)
            {
                foreach (var wordInfo in lineInfo.wordInfos)
                {
                    float x = wordInfo.positionX + wordInfo.meshOffset.x;
                    float y = wordInfo.positionY + wordInfo.meshOffset.y;
                    if (local.y < y || local.y > y + wordInfo.height)
                    {
                        continue;
                    }
                    if (local.x >= x && local.x <= x + wordInfo.width)
                    {
                        result.wordInfo = wordInfo;
                        result.isMousePositionWord = true;
                        return result;
                    }
                    float gap = Mathf.Min(Mathf.Abs(local.x - x), Mathf.Abs(local.x - x - wordInfo.width));
                    if (gap < nearest)
                    {
                        nearest = gap;
                        result.wordInfo = wordInfo;
                    }
                }
            }
            return result;
        }
    }
}
