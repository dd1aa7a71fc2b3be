using System.Collections.Generic;

namespace PriviZo.PPTParse
{
    /// <summary>
    /// A gradient fill: its angle (degrees) and its stops in order.
    /// </summary>
    public class GradientInfo
    {
        public float angle;
        public List<SingleGradientInfo> gradientPropList = new List<SingleGradientInfo>();
    }
}
