using System;
using System.Collections.Generic;
using PriviZo.FlyingText3D.ItemText;

namespace EffectBackGround
{
    /// <summary>
    /// The text background styles by kind; UpdateRender is raised when a background has been
    /// redrawn, so the host can refresh the page.
    /// </summary>
    public class EffectCommon
    {
        public static EffectCommon Instance { get; } = new EffectCommon();

        public static Action UpdateRender;

        public Dictionary<EffectBackTypeEnum, EffectBackData> AllConfForEnums { get; } = new Dictionary<EffectBackTypeEnum, EffectBackData>();

        /// <summary>
        /// One style a background kind (None has none), named after the kind.
        /// </summary>
        public void InitData()
        {
            AllConfForEnums.Clear();
            foreach (EffectBackTypeEnum type in Enum.GetValues(typeof(EffectBackTypeEnum)))
            {
                if (type != EffectBackTypeEnum.None)
                {
                    AllConfForEnums[type] = new EffectBackData { name = type.ToString() };
                }
            }
        }
    }
}
