namespace PriviZo.FlyingText3D
{
    internal static class StringDefine
    {
        //text3d.ab 中3D文字的材质
        public const string TEXT_3D_MAINT = "Text3DMaterial";
        //text3d.ab 中的表情图集
        public const string TEXTURE_EMOJI = "EmojiTexture";
        //艺术字（熔岩、霓虹、水晶）的主材质
        public const string ART_MAGMA_MAT = "ArtMagmaMaterial";
        public const string ART2_NEON_MAIN_MAT = "Art2NeonMainMaterial";
        public const string ART_CRYSTAL_MAIN_MAT = "ArtCrystalMainMaterial";
    }
}
