using System;

namespace PriviZo.FlyingText3D
{
    public class GradientColor : ICloneable
    {
        public object Clone()
        {
            return new GradientColor();
        }
    }
}
