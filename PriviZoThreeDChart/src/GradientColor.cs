using UnityEngine;

namespace PriviZo.ThreeDChart
{
    public class GradientColor
    {
        public Color color1;
        public Color color2;
    }
}
