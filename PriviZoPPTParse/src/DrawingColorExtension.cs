using UnityEngine;

namespace PriviZo.PPTParse
{
    public static class DrawingColorExtension
    {
        public static Color32 ToUnityColor32(this System.Drawing.Color color)
        {
            return new Color32(color.R, color.G, color.B, color.A);
        }
    }
}
