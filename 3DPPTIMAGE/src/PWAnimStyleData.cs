using System.Collections.Generic;

namespace _3DPPT_IMAGE
{
    // The photo wall styles the style dialog offers, one a PhotoWallShowType.
    public static class PWAnimStyleData
    {
        public static readonly Dictionary<PhotoWallShowType, PWAnimData> PWAnimDatas = new Dictionary<PhotoWallShowType, PWAnimData>
        {
            {
                PhotoWallShowType.order1,
                new PWAnimData
                {
                    photoItemParentType = PhotoItemParentType.order,
                    tumbpath = "PhotoWall/order1.png",
                    gifpath = "PhotoWall/order1.gif",
                    PWanimExplainIndex = 0
                }
            },
        };

        // No description texts are known; the style's description stays empty.
        public static readonly List<string> PWanimExplainls = new List<string> { string.Empty };
    }
}
