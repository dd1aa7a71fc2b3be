/*
 * Holds the three identifiers handed to a handler when loading of a 3D scene starts. All three
 * strings default to null, unlike the file events, whose paths start as empty strings.
 */
using System;

namespace ObleRo
{
    /// <summary>
    /// 加载3D场景的事件类
    /// </summary>
    public class StartLoadSceneEventArgs : EventArgs
    {
        //场景的资源ID
        private string _resID;
        //场景的编辑ID
        private string _sceneID;
        //场景的对象组合的编辑ID
        private string _buildParam;

        /// <summary>
        /// 场景的资源ID
        /// </summary>
        public string ResID
        {
            get { return _resID; }
            set { _resID = value; }
        }
        /// <summary>
        /// 场景的编辑ID
        /// </summary>
        public string SceneID
        {
            get { return _sceneID; }
            set { _sceneID = value; }
        }
        /// <summary>
        /// 场景的对象组合的编辑ID
        /// </summary>
        public string BuildParam
        {
            get { return _buildParam; }
            // Stored without parsing; any string, including null, is kept as is.
            set { _buildParam= value; }
        }
    }
}
