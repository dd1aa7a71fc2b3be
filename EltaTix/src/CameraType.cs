namespace EltaTix
{
    /// <summary>
    /// The camera controls CameraController can hold.
    /// </summary>
    public enum CameraType
    {
        TYPE_RPGCAM,
    }
}
