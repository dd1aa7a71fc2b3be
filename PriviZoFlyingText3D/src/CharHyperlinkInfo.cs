/*
 * Holds per-character hyperlink state: the link payload, whether it was clicked, and shared colors
 * for both states; a character has a link exactly when the payload is non-null.
 */
using PriviZo.DataProvider.DataConvert;
using PriviZo.Hyperlink;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    [DataStruct]
    public struct CharHyperlinkInfo
    {
        [Regardless]
        public bool hasHyperlink => hyperlinkData != null;
        public bool isClicked;
        public IHyperlinkData hyperlinkData;

        public static Color32 NormalColor = new Color32(7, 34, 174, 255);
        public static Color32 ClickedColor = new Color32(128, 0, 128, 255);

        /// <summary>
        /// Returns a boxed copy of the struct; the payload reference is shared between the two
        /// copies.
        /// </summary>
        public object Clone()
        {
            return new CharHyperlinkInfo() { isClicked = this.isClicked, hyperlinkData = this.hyperlinkData };
        }
    }
}
