namespace ResClassify.Scripts.Util
{
    /// <summary>
    /// One instance of T, made on first use.
    /// </summary>
    public class ISingleton<T> where T : class, new()
    {
        private static T instance;

        public static T Instance
        {
            get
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
