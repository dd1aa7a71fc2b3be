namespace PriviZo.FlyingText3D
{
    internal static class StringDefine
    {
        //text3d.ab 中3D文字的材质
        public const string TEXT_3D_MAINT = "Text3DMaterial";
        //text3d.ab 中的表情图集
        public const string TEXTURE_EMOJI = "EmojiTexture";
    }
}
