using UnityEngine;

namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// One stop of a gradient fill: its colour and its place (0 to 1) along the gradient.
    /// </summary>
    public class GradientAperture
    {
        public Color32 color;
        public float position;
    }
}
