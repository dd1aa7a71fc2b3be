using PriviZo.PPTFile;
using System.Collections.Generic;

namespace EltaTix
{
    // The file's undo count when it was last opened or saved; a different undo count now
    // means unsaved edits.
    public class FileOperationRecord
    {
        static FileOperationRecord _instance;
        public static FileOperationRecord Instance
        {
            get
            {
                if (null == _instance)
                {
                    lock (Locker)
                    {
                        if (null == _instance)
                        {
                            _instance = new FileOperationRecord();
                        }
                    }
                }

                return _instance;
            }
        }

        static readonly object Locker = new object();

        readonly Dictionary<FileInstance, int> _recordDict = new Dictionary<FileInstance, int>();

        FileOperationRecord() { }

        // Records the file's undo count as its saved state.
        public void SetRecordCount(FileInstance file, int count)
        {
            if (null != file)
            {
                lock (_recordDict)
                {
                    _recordDict[file] = count;
                }
            }
        }

        // A file with no record counts 0.
        public int GetRecordCount(FileInstance file)
        {
            int count = 0;
            if (null != file)
            {
                lock (_recordDict)
                {
                    _recordDict.TryGetValue(file, out count);
                }
            }
            return count;
        }

        public void Remove(FileInstance file)
        {
            if (null != file)
            {
                lock (_recordDict)
                {
                    _recordDict.Remove(file);
                }
            }
        }

        public void Clear()
        {
            lock (_recordDict)
            {
                _recordDict.Clear();
            }
        }
    }
}
