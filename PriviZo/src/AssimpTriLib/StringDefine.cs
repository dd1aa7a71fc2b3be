namespace PriviZo.AssimpTriLib
{
    /// <summary>
    /// Names of the base materials and textures in the Assimp asset bundle, which are also their
    /// names in the object pool.
    /// </summary>
    static class StringDefine
    {
        public const string StandardMaterial = "StandardMaterial";
        public const string StandardSpecularMaterial = "StandardSpecularMaterial";
        public const string StandardBaseAlphaMaterial = "StandardBaseAlphaMaterial";
        public const string StandardSpecularAlphaMaterial = "StandardSpecularAlphaMaterial";
        public const string StandardBaseCutoutMaterial = "StandardBaseCutoutMaterial";
        public const string StandardSpecularCutoutMaterial = "StandardSpecularCutoutMaterial";
        public const string NotFoundTexture = "NotFoundTexture";
        public const string NormalBase = "NormalBase";
    }
}
