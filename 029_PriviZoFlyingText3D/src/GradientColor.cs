using System;
using UnityEngine;

namespace PriviZo.FlyingText3D
{
    public class GradientColor : ICloneable
    {
        public Color32 startColor;
        public Color32 endColor;

        public object Clone()
        {
            return new GradientColor { startColor = startColor, endColor = endColor };
        }
    }
}
