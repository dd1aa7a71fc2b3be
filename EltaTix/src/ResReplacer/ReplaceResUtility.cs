using System.Collections.Generic;
using _3DPPT_IMAGE;
using PriviZo.DataProvider.BaseData;
using PriviZo.MediaComponent;

namespace EltaTix.ResReplacer
{
    public static class ReplaceResUtility
    {
        /// <summary>
        /// The kind the whole selection shares: images give Image, videos Video, audios Audio;
        /// an empty or mixed selection gives None.
        /// </summary>
        public static ResReplacerTarget GetSelfTarget(List<BaseInstance> items)
        {
            ResReplacerTarget target = ResReplacerTarget.None;
            if (items == null)
                return target;
            foreach (BaseInstance item in items)
            {
                ResReplacerTarget itemTarget = item is ItemImageComp ? ResReplacerTarget.Image
                    : item is ItemVideo ? ResReplacerTarget.Video
                    : item is ItemAudio ? ResReplacerTarget.Audio
                    : ResReplacerTarget.None;
                if (itemTarget == ResReplacerTarget.None || (target != ResReplacerTarget.None && target != itemTarget))
                    return ResReplacerTarget.None;
                target = itemTarget;
            }
            return target;
        }
    }
}
