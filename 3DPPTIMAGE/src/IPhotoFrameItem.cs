namespace _3DPPT_IMAGE
{
    /// <summary>
    /// A photo frame around an image item: its border thickness factor, and its removal.
    /// </summary>
    public interface IPhotoFrameItem
    {
        void SetBorderFactor(float factor);

        float GetBorderFactor();

        void DeleteComponent();
    }
}
