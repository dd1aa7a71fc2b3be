/*
 * Measures how large a 3D item, or one character of a 3D text, appears on screen in pixels through
 * the main camera, and converts a pixel size back to a size in page units. Both measuring methods
 * build a rectangle centred on the item root's origin and pass it to CalcScrrenSize for
 * projection. Each returns Vector2.zero when the input or its component is missing.
 */
using SylaTec;
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using UnityEngine;
using PriviZo.PPTPage;


namespace EltaTix
{
    class Text3DScreenHelper
    {
        public static Vector2 GetOnScreenSzie(BaseInstance item)
        {
            if (item != null)
            {
                BoxCollider box = item.Root.GetComponent<BoxCollider>();
                if (box != null)
                {
                    // Only the collider's x and y size are used. Its centre and depth are ignored,
                    // so the rectangle sits on the root origin.
                    return CalcScrrenSize(item.Root.transform, box.size);
                }
            }
            return Vector2.zero;
        }

        public static Vector2 GetCharOnScreenSzie(ItemText itemText,int charIndex)
        {
            if (itemText != null)
            {
                TextObjectInfo text = itemText.Root.GetComponent<TextObjectInfo>();
                if (text != null)
                {
                    // A negative index is clamped to the first entry.
                    if (charIndex < 0)
                    {
                        charIndex = 0;
                    }

                    WordInfo wordInfo = null;

                    // The index is reduced line by line. For example, with lines of 3 and 4
                    // entries and index 5, the first line fails (3 > 5 is false), so the index
                    // becomes 2 and the second line returns wordInfos[2].
                    for (int i = 0; i < text.lineInfos.Count; i++)
                    {
                        if (text.lineInfos[i].wordInfos.Count > charIndex)
                        {
                            wordInfo = text.lineInfos[i].wordInfos[charIndex];
                            break;
                        }

                        charIndex -= text.lineInfos[i].wordInfos.Count;
                    }

                    // An index past the end falls back to the last entry of the last line. If that
                    // line is empty, the result is zero.
                    if (wordInfo == null && text.lineInfos.Count > 0)
                    {
                        LineInfo lastLineInfo = text.lineInfos[text.lineInfos.Count - 1];

                        if (lastLineInfo.wordInfos.Count > 0)
                        {
                            wordInfo = lastLineInfo.wordInfos[lastLineInfo.wordInfos.Count - 1];
                        }

                    }

                    if (wordInfo != null)
                    {
                        return CalcScrrenSize(itemText.Root.transform, new Vector2(wordInfo.width, wordInfo.height));
                    }
                }
            }
            return Vector2.zero;
        }

        /// <summary>
        /// Returns size unchanged when page or item is null or no intersection is found. Otherwise
        /// it takes the item's depth along the camera's forward axis as a distance, measures the
        /// view width there, and converts pixels to world units, then to page units.
        /// </summary>
        public static float ConvertScreenSizeToWord(PageInstance page, BaseInstance item, float size)
        {
            if (page != null && item != null)
            {
                Vector3 intersectPoint = Vector3.zero;

                if (MathfHelper.CalPlaneLineIntersectPoint(CameraManager.MainCamera.transform.forward, item.Root.transform.position, CameraManager.MainCamera.transform.forward, CameraManager.MainCamera.transform.position, out intersectPoint))
                {
                    float dis = Vector3.Distance(intersectPoint, CameraManager.MainCamera.transform.position);

                    Vector3[] posArray = Tools.GetCorners(CameraManager.MainCamera.transform, CameraManager.MainCamera.fieldOfView, CameraManager.MainCamera.aspect, dis);

                    // Corners 0 and 1 are taken as spanning the view width at that distance, so
                    // Screen.width / viewWidth is pixels per world unit.
                    float viewWidth = Vector3.Distance(posArray[0], posArray[1]);

                    // Example: Screen.width 1920 and viewWidth 4 give 480 pixels per unit, so 96
                    // pixels becomes 0.2. A page lossyScale.x of 0.5 then makes it 0.4.
                    size /= (Screen.width / viewWidth);

                    var lossScal = page.Root.transform.lossyScale;
                    size /= lossScal.x;


                }
            }
            return size;
        }



        /// <summary>
        /// Projects the four corners of the rectangle to screen space and returns the width and
        /// height of their axis-aligned bounds. A rotated item therefore measures larger: a square
        /// turned 45 degrees spans its diagonal.
        /// </summary>
        static Vector2 CalcScrrenSize(Transform rootTran, Vector2 wordSize)
        {
            Vector3[] posArray = new Vector3[4];

            posArray[0] = rootTran.TransformPoint(new Vector3(-wordSize.x * 0.5f, -wordSize.y * 0.5f, 0f));
            posArray[1] = rootTran.TransformPoint(new Vector3(-wordSize.x * 0.5f, wordSize.y * 0.5f, 0f));
            posArray[2] = rootTran.TransformPoint(new Vector3(wordSize.x * 0.5f, wordSize.y * 0.5f, 0f));
            posArray[3] = rootTran.TransformPoint(new Vector3(wordSize.x * 0.5f, -wordSize.y * 0.5f, 0f));

            for (int i = 0; i < posArray.Length; i++)
            {
                posArray[i] = CameraManager.MainCamera.WorldToScreenPoint(posArray[i]);
            }

            // The extreme starting values let the first corner set both bounds on each axis.
            float xMin = float.MaxValue;
            float xMax = float.MinValue;

            float yMin = float.MaxValue;
            float yMax = float.MinValue;

            for (int i = 0; i < posArray.Length; i++)
            {
                if (posArray[i].x < xMin)
                {
                    xMin = posArray[i].x;
                }

                if (posArray[i].x > xMax)
                {
                    xMax = posArray[i].x;
                }

                //y

                if (posArray[i].y < yMin)
                {
                    yMin = posArray[i].y;
                }

                if (posArray[i].y > yMax)
                {
                    yMax = posArray[i].y;
                }
            }

            return new Vector2(xMax - xMin, yMax - yMin);
        }

    }
}
