namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// 纹理填充的对齐位置（九宫格）
    /// </summary>
    public enum Align
    {
        TL,
        T,
        TR,
        L,
        C,
        R,
        BL,
        B,
        BR
    }
}
