namespace FlyingText3D
{
    /// <summary>
    /// Holds how many texture loads of 3D text (word art and fill textures) may run at once; the
    /// editor sets it when the text module starts and clears it when the module is released.
    /// </summary>
    public class TextureTaskManager
    {
        private static TextureTaskManager instance;

        public static TextureTaskManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TextureTaskManager();
                }
                return instance;
            }
        }

        public int MaxTaskCount { get; private set; }

        public void Initialize(int maxTaskCount)
        {
            MaxTaskCount = maxTaskCount;
        }

        public void Release()
        {
            MaxTaskCount = 0;
        }
    }
}
