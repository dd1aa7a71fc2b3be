namespace _3DPPT_IMAGE
{
    /// <summary>
    /// One instance of T, made on first use.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static readonly object locker = new object();
        private static T instance;

        public static T Instance
        {
            get
            {
                lock (locker)
                {
                    if (instance == null)
                    {
                        instance = new T();
                    }
                    return instance;
                }
            }
        }
    }
}
