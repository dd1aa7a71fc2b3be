/*
 * Provides one lazily created shared instance. Its Initialize only records a done flag the first
 * time, and its Release passes straight through to ImageCutManager's Release.
 */
namespace PriviZo.ItemCut
{
    public class ItemCutModule
    {
        private bool _initDone=false;
        private ItemCutModule()
        { 
           
        }

        private static object _locker = new object();
        private static ItemCutModule _instance = null;
        public static ItemCutModule Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists; the inner one stops two
                // threads that both saw null from each creating an instance.
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new ItemCutModule();
                        }
                    }
                }
                return _instance;
            }
        }

        public void Initialize()
        {
            if (!_initDone)
            {
                _initDone = true;
            }
        }

        public void Release()
        {
            ImageCutManager.Instance.Release();
        }
    }
}
