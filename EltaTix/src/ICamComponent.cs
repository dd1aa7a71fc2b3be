namespace EltaTix
{
    /// <summary>
    /// A camera control that CameraController runs every frame.
    /// </summary>
    public interface ICamComponent
    {
        void Update();
    }
}
