/*
 * Event payload carrying a scene track, its index and a page instance. All three are plain
 * settable properties with no checks, so whoever raises the event decides how they relate.
 */
using System;
using UnityEngine;

namespace SylaTec
{
    using PriviZo.PPTPage;
    using PriviZo.PPTSceneModule;


    public class SceneTrackChangedEvent : EventArgs
    {

        /// <summary>
        /// Stays 0, and the references stay null, until the raiser sets them.
        /// </summary>
        private int _sceneTrackIndex;
        private SceneTrack _sceneTrack;
        private PageInstance _target;
        public SceneTrack SceneTrack
        {
            get
            {
                return _sceneTrack;
            }
            set
            {
                this._sceneTrack = value;
            }
        }
        public int SceneTrackIndex
        {
            get
            {
                return _sceneTrackIndex;
            }
            set
            {
                _sceneTrackIndex = value;
            }
        }

        /// <summary>
        /// 关联广播/接收者
        /// </summary>
        public PageInstance Target
        {
            get
            {
                return _target;
            }

            set
            {
                _target = value;
            }
        }
    }
}
