/*
 * Keeps one process-wide slot naming the IKeyboardResponser that currently handles keyboard input.
 * Callers can set the slot, read it, or clear it, and clearing only works for the responser that
 * is still active. The single instance is created lazily on first access.
 */
namespace EltaTix
{
    /// <summary>
    /// 按键方法分发
    /// </summary>
    internal class KeyboardGeneralControl
    {
        public static KeyboardGeneralControl Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists, and the inner check
                // stops two threads that both passed the first check from each building one.
                if(instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new KeyboardGeneralControl();
                        }
                    }
                }
                return instance;
            }
        }
        static KeyboardGeneralControl instance = null;
        static object locker = new object();
        /// <summary>
        /// The private constructor forces all callers through Instance.
        /// </summary>
        KeyboardGeneralControl()
        {
        }

        /// <summary>
        /// 获取当前处理键盘的功能板块
        /// </summary>
        /// <returns></returns>
        public IKeyboardResponser GetCurrentResponser()
        {
            return currentResponser;
        }

        /// <summary>
        /// Null until set or after removal, and a new set silently replaces the previous responser.
        /// </summary>
        IKeyboardResponser currentResponser;
        /// <summary>
        /// 设置当前响应的功能板块
        /// </summary>
        /// <param name="responser"></param>
        public void SetCurrentResponser(IKeyboardResponser responser)
        {
            this.currentResponser = responser;
        }

        /// <summary>
        /// 移除激活的功能块
        /// </summary>
        /// <param name="responser"></param>
        public void RemoveResponser(IKeyboardResponser responser)
        {
            // Compares references, so a responser that was already replaced cannot clear its
            // successor, and a mismatch leaves the slot unchanged.
            if (this.currentResponser == responser)
            {
                this.currentResponser = null;
            }
        }
    }
}
