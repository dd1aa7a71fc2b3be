using System;
using _3DPPT_IMAGE;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTParse;

namespace SylaTec.LO
{
    public partial class LOItemInstanceFactory
    {
        /// <summary>
        /// Draws an embedded object (or a formula of a .ppt) from its binary drawing with the SVM
        /// renderer, as a picture item that counts as unsupported.
        /// </summary>
        void DrawOleObject(LOSlideItemData slideItem, ItemImageComp itemImage, Action<BaseInstance> callback)
        {
            AsyncDrawSvmImage(slideItem, itemImage, SvmRenderHelper.SvmRenderParamBase.SrcObjectType.Formula, callback);
        }
    }
}
