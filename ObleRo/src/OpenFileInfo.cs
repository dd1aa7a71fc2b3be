using System.Collections.Generic;
using SceneMgr;

namespace ObleRo
{
    /// <summary>
    /// 正在打开的文件
    /// </summary>
    public class OpenFileInfo
    {
        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// True while the open goes on; StopLoad sets it false.
        /// </summary>
        public bool TaskState { get; set; }

        /// <summary>
        /// The scenes read from the file's package, so a stopped open can delete them.
        /// </summary>
        public List<Scene> LoadScenes { get; private set; }

        public OpenFileInfo()
        {
            FilePath = string.Empty;
            TaskState = true;
            LoadScenes = new List<Scene>();
        }
    }
}
