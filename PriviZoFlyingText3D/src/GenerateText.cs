using UnityEngine;

namespace PriviZo.FlyingText3D
{
    public static class GenerateText
    {
        /// <summary>
        /// 使 uv 以文字实际区域的中心为 0.5
        /// </summary>
        public static Vector2 UVPositionOffset(Attribute attribute)
        {
            return new Vector2(-attribute.realWidth * 0.5f, attribute.realHeight * 0.5f);
        }

        //空白和控制字符不生成网格
        public static bool IsCanCreateMesh(char character)
        {
            return !char.IsWhiteSpace(character) && !char.IsControl(character);
        }
    }
}
