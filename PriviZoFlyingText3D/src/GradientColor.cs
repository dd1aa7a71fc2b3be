using System;
using System.Collections.Generic;

namespace PriviZo.FlyingText3D
{
    public class GradientColor : ICloneable
    {
        public float angle;
        public List<GradientAperture> aperture;

        public object Clone()
        {
            return new GradientColor
            {
                angle = angle,
                aperture = aperture == null ? null : new List<GradientAperture>(aperture)
            };
        }
    }
}
