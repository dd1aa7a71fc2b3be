namespace GarreLor
{
    /// <summary>
    /// Camera position of a preview logo; NONE (0) is a logo without a camera position.
    /// </summary>
    public enum CameraPos
    {
        NONE,
    }
}
