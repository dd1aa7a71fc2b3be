namespace EltaTix
{
    /// <summary>
    /// Keeps the area that copy, cut and paste currently go to.
    /// </summary>
    internal class ClipboardResponControl
    {
        public static ClipboardResponControl Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new ClipboardResponControl();
                        }
                    }
                }
                return instance;
            }
        }
        static ClipboardResponControl instance = null;
        static object locker = new object();
        IClipboardResponser currentResponser;

        ClipboardResponControl()
        {
        }

        // Null when no area takes clipboard calls.
        public IClipboardResponser GetCurrentResponser()
        {
            return currentResponser;
        }

        public void SetCurrentResponser(IClipboardResponser responser)
        {
            currentResponser = responser;
        }

        // Only the current responser is cleared; removing another one changes nothing.
        public void RemoveResponser(IClipboardResponser responser)
        {
            if (currentResponser == responser)
            {
                currentResponser = null;
            }
        }
    }
}
