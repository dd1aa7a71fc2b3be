using System;
using System.Collections.Generic;

namespace EltaTix
{
    // The paths whose opening has started and not yet completed or been cancelled.
    public class FileOpeningCache
    {
        static FileOpeningCache _instance;
        public static FileOpeningCache Instance
        {
            get
            {
                if (null == _instance)
                {
                    lock (Locker)
                    {
                        if (null == _instance)
                        {
                            _instance = new FileOpeningCache();
                        }
                    }
                }

                return _instance;
            }
        }

        static readonly object Locker = new object();

        readonly HashSet<string> _paths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        FileOpeningCache() { }

        public void Add(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                lock (_paths)
                {
                    _paths.Add(filePath);
                }
            }
        }

        public void Remove(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                lock (_paths)
                {
                    _paths.Remove(filePath);
                }
            }
        }

        public bool Contains(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }
            lock (_paths)
            {
                return _paths.Contains(filePath);
            }
        }

        public void Clear()
        {
            lock (_paths)
            {
                _paths.Clear();
            }
        }
    }
}
