namespace PriviZo.FlyingText3D
{
    public enum FillingType
    {
        TrueColor,
        Texture,
        GradientFilling,

        // The plain colour fill, the default, under the importer's and the transitions' names
        None = TrueColor,
        SolidFilling = TrueColor
    }
}
