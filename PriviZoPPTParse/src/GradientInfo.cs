using System.Collections.Generic;

namespace PriviZo.PPTParse
{
    /// <summary>
    /// A gradient fill: its stops in order.
    /// </summary>
    public class GradientInfo
    {
        public List<SingleGradientInfo> gradientList = new List<SingleGradientInfo>();
    }
}
