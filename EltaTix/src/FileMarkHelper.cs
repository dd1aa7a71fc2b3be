using System;
using System.Collections.Generic;
using UnityEngine;
using PriviZo.PPTFile;

namespace EltaTix
{
    /// <summary>
    /// Colour marks of the open files' tabs; setting or clearing a mark raises OnFileMarkSet (a
    /// cleared mark has a null sprite).
    /// </summary>
    class FileMarkHelper
    {
        private static FileMarkHelper _instance = null;

        public static FileMarkHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FileMarkHelper();
                }
                return _instance;
            }
        }

        public event EventHandler<FileMarkSetArgs> OnFileMarkSet;

        private Dictionary<FileInstance, Sprite> dicFileMarks = new Dictionary<FileInstance, Sprite>();

        public void SetFileMark(FileInstance file, Sprite sprite)
        {
            if (file != null)
            {
                dicFileMarks[file] = sprite;
                OnFileMarkSet?.Invoke(this, new FileMarkSetArgs(file, sprite));
            }
        }

        public void ClearFileMark(FileInstance file)
        {
            if (file != null && dicFileMarks.Remove(file))
            {
                OnFileMarkSet?.Invoke(this, new FileMarkSetArgs(file, null));
            }
        }

        public Sprite GetFileMark(FileInstance file)
        {
            Sprite sprite = null;
            if (file != null)
            {
                dicFileMarks.TryGetValue(file, out sprite);
            }
            return sprite;
        }
    }
}
