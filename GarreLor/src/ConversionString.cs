using System;

namespace GarreLor
{
    /// <summary>
    /// Reads LOD and style names, as written in an id list ("guid_LOD0_Pixar"), back into their
    /// enums; an unknown name gives LOD0 or NONE.
    /// </summary>
    internal static class ConversionString
    {
        public static bool IsLodValue(string value)
        {
            return !string.IsNullOrEmpty(value) && Enum.IsDefined(typeof(LODValue), value);
        }

        public static LODValue GetLodValue(string value)
        {
            return IsLodValue(value) ? (LODValue)Enum.Parse(typeof(LODValue), value) : LODValue.LOD0;
        }

        public static ResStyle GetStyleValue(string value)
        {
            ResStyle style;
            if (!string.IsNullOrEmpty(value) && Enum.TryParse(value, true, out style))
            {
                return style;
            }
            return ResStyle.NONE;
        }
    }
}
