/*
 * Keeps an in-process clipboard as a shared list of objects and tells subscribers when its
 * contents change or when a copy, cut or paste is requested. All access goes through the lazily
 * created singleton returned by Instance. Initialize hands the window handle to
 * WindowsClipboardListener, which pushes system clipboard data in through the internal Add
 * overload, and Release tears that down and empties the list. Callers fill the list with Add,
 * which replaces it, or with Append, which extends it. Reads return new lists built under a lock
 * on the shared list, and every change event is raised after that lock is released.
 */
using System;
using System.Collections.Generic;
using PriviZo.Snapshot;

namespace PriviZo.Clipboard
{
    /// <summary>
    /// 操作剪切板
    /// Add:添加剪切板类型。一次只能添加一种类型，添加多种类型会认为是clear
    /// Append:追加剪切板类型，可以添加多种类型。
    /// Copy:仿写程序查投角本身平台的复制操作，类似在Unity编辑器里面复制粘贴对象，图形软件中复制粘贴对象
    /// Cut:仿写程序查投角本身平台的剪切操作，类似在Unity编辑器里面剪切粘贴对象，图形软件中剪切粘贴对象
    /// Paste:仿写程序查投角本身平台的粘贴操作，类似在Unity编辑器里面剪切粘贴对象，图形软件中剪切粘贴对象
    /// </summary>
    public class ClipboardManager
    {

        /// <summary>
        /// Created on first read of Instance and never replaced afterwards.
        /// </summary>
        private static ClipboardManager instance = null;

        private static readonly object locker = new object();

        /// <summary>
        /// Only the first call after construction or after Release stores the handle and starts the
        /// listener; later calls with another handle are ignored.
        /// </summary>
        public void Initialize(IntPtr mainWindowHandler)
        {
            if (!isInit)
            {
                windowHandler = mainWindowHandler;
                WindowsClipboardListener.Instance.Initialize(windowHandler);
                isInit = true;
            }
        }

        /// <summary>
        /// Runs without checking isInit, and the Clear call raises OnContentChanged even when the
        /// list was already empty.
        /// </summary>
        public void Release()
        {
            WindowsClipboardListener.Instance.Destory();
            Clear();
            isInit = false;
        }

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both passed the outer test from each creating an
        /// instance.
        /// </summary>
        public static ClipboardManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new ClipboardManager();
                        }
                    }
                }
                return instance;
            }

        }

        private ClipboardManager() { }

        #region 数据

        /// <summary>
        /// 复制动作的事件监听
        /// </summary>
        public event EventHandler<EventArgs> OnCopy
        {
            add
            {
                weakOnCopy.Add(value);
            }
            remove
            {
                weakOnCopy.Remove(value);
            }
        }

        /// <summary>
        /// 粘贴动作的事件监听
        /// </summary>
        public event EventHandler<ClipboardPasteEventArgs> OnPaste
        {
            add
            {
                weakOnPaste.Add(value);
            }
            remove
            {
                weakOnPaste.Remove(value);
            }
        }

        /// <summary>
        /// 剪切动作的事件监听
        /// </summary>
        public event EventHandler<EventArgs> OnCut
        {
            add
            {
                weakOnCut.Add(value);
            }
            remove
            {
                weakOnCut.Remove(value);
            }
        }

        /// <summary>
        /// 剪切板内容改变事件监听
        /// </summary>
        public event EventHandler<EventArgs> OnContentChanged
        {
            add
            {
                weakOnOnContentChanged.Add(value);
            }
            remove
            {
                weakOnOnContentChanged.Remove(value);
            }
        }

        /// <summary>
        /// 剪切板对象的数据
        /// </summary>
        private List<object> listObject = new List<object>();

        /// <summary>
        /// 窗口句柄
        /// </summary>
        private IntPtr windowHandler = IntPtr.Zero;

        /// <summary>
        /// Set by Initialize and cleared by Release; no other method checks it, so the list and
        /// events work before Initialize is called.
        /// </summary>
        private bool isInit = false;

        #endregion

        #region 弱引用事件

        /// <summary>
        /// 复制事件
        /// </summary>
        private WeakEvent<EventHandler<EventArgs>> weakOnCopy =
            new WeakEvent<EventHandler<EventArgs>>();

        /// <summary>
        /// 粘贴事件
        /// </summary>
        private WeakEvent<EventHandler<ClipboardPasteEventArgs>> weakOnPaste =
             new WeakEvent<EventHandler<ClipboardPasteEventArgs>>();

        /// <summary>
        /// 剪切事件
        /// </summary>
        private WeakEvent<EventHandler<EventArgs>> weakOnCut =
            new WeakEvent<EventHandler<EventArgs>>();

        /// <summary>
        /// 剪切板内容改变事件
        /// </summary>
        private WeakEvent<EventHandler<EventArgs>> weakOnOnContentChanged =
            new WeakEvent<EventHandler<EventArgs>>();

        #endregion 
        #region API

        /// <summary>
        /// 通知内部执行复制动作
        /// </summary>
        public void InvokeCopy()
        {
            // No clipboard data travels with this event, and the stored list is left unchanged.
            weakOnCopy.Raise(this, EventArgs.Empty);
        }

        /// <summary>
        /// 通知内部执行粘贴动作
        /// </summary>
        public void InvokePaste()
        {
            // Takes a copy so paste handlers can iterate while other threads change the stored
            // list.
            List<object> clipboardObjects = GetClipboardContent();
            // With an empty clipboard no paste event is raised at all, so handlers never receive
            // an empty list.
            if (clipboardObjects != null && clipboardObjects.Count > 0)
            {
                ClipboardPasteEventArgs clipboardArgv = new ClipboardPasteEventArgs();
                clipboardArgv.ClipboardObjects = clipboardObjects;
                weakOnPaste.Raise(this, clipboardArgv);
            }
        }

        /// <summary>
        /// 通知内部执行剪切动作
        /// </summary>
        public void InvokeCut()
        {
            weakOnCut.Raise(this, EventArgs.Empty);
        }

        /// <summary>
        /// 通知内部更新剪切板
        /// </summary>
        /// <param name="list"></param>
        public void Add(List<object> list)
        {
            // A null or empty list is ignored and raises no event; it does not clear the
            // clipboard.
            if (list != null && list.Count > 0)
            {
                lock (listObject)
                {
                    // The old contents are replaced, so two Add calls in a row leave only the
                    // second list.
                    listObject.Clear();
                    listObject.AddRange(list);
                }
                // Raised outside the lock, so handlers may call back into this class without
                // blocking on the lock.
                weakOnOnContentChanged.Raise(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 通知内部更新剪切板，一次只能添加一种剪切板类型
        /// </summary>
        /// <param name="data"></param>
        internal void Add(ClipboardData data)
        {
            if (data != null)
            {
                List<object> list = new List<object>();
                // Wrapping the item in a one-element list routes it through Add(List), so a single
                // item replaces everything already stored.
                list.Add(data);
                this.Add(list);
            }
        }

        /// <summary>
        /// 向剪切板内追加数据
        /// </summary>
        /// <param name="data"></param>
        internal void Append(ClipboardData data)
        {
            if (data != null)
            {
                lock (listObject)
                {
                    // Unlike Add, earlier items stay; appending a text item and then a file item
                    // leaves both in the list.
                    listObject.Add(data);
                }
                weakOnOnContentChanged.Raise(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 剪切板清空
        /// </summary>
        public void Clear()
        {
            lock (listObject)
            {
                listObject.Clear();
            }
            weakOnOnContentChanged.Raise(this, EventArgs.Empty);
        }

        /// <summary>
        /// 判断剪切板是否为空
        /// </summary>
        public bool IsClipboardEmpty()
        {
            bool result = false;
            lock (listObject)
            {
                // result is true when the list has items and is negated on return, so the method
                // returns true only for a count of zero.
                result = listObject.Count > 0;
            }
            return !result;
        }

        /// <summary>
        /// 获取剪切板里面的数据
        /// </summary>
        public List<object> GetClipboardContent()
        {
            // The new list holds the same object references, so later changes to the stored list
            // do not reach it.
            List<object> list = new List<object>();
            lock (listObject)
            {
                for (int i = 0; i < listObject.Count; i++)
                {
                    list.Add(listObject[i]);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取剪切板里特定类型的数据
        /// </summary>
        public List<T> GetClipboardContent<T>()
        {
            List<T> list = new List<T>();
            lock (listObject)
            {
                for (int i = 0; i < listObject.Count; i++)
                {
                    // Matches the exact type or its direct base type only; with T as a grandparent
                    // type, or as an interface the item implements, the item is skipped.
                    if (listObject[i] != null &&
                        (listObject[i].GetType() == typeof(T) || listObject[i].GetType().BaseType == typeof(T)))
                    {
                        list.Add((T)listObject[i]);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 判断剪切板内是否含有某种类型数据
        /// </summary>
        public bool IsClipboardContain<T>()
        {
            // Uses the same type rule as GetClipboardContent<T> and stops at the first match.
            bool result = false;
            lock (listObject)
            {
                for (int i = 0; i < listObject.Count; i++)
                {
                    if (listObject[i] != null &&
                        (listObject[i].GetType() == typeof(T) || listObject[i].GetType().BaseType == typeof(T)))
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
