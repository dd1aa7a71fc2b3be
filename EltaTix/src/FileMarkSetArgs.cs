/*
 * Read-only event data that pairs a file instance with a sprite. Both are stored once by the
 * constructor and exposed through getters.
 */
using UnityEngine;
using UnityEngine.UI;
using PriviZo.PPTFile;
using System;

namespace EltaTix
{
    /// <summary>
    /// 文件标记设置事件Args
    /// </summary>
    class FileMarkSetArgs : EventArgs
    {
        #region 属性
        public FileInstance File { get { return file; } }
        public Sprite Sprite { get { return sprite; } }
        #endregion

        /// <summary>
        /// Stores both references as given, without checks, so either may be null.
        /// </summary>
        public FileMarkSetArgs(FileInstance file, Sprite sprite)
        {
            this.file = file;
            this.sprite = sprite;
        }

        #region 私有变量
        private FileInstance file;
        private Sprite sprite;
        #endregion
    }
}
