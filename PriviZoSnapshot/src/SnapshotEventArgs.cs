namespace PriviZo.Snapshot{
    using System;
    using UnityEngine;

    /// <summary>
    /// Screenshot section events
    /// <remarks>
    /// If Target property is not null, use the Texutre and Camera properties.
    /// </remarks>
    /// </summary>
    public class SnapshotEventArgs : EventArgs
    {
        /// <summary>
        /// Current screenshot of the target object
        /// </summary>
        private object target;
        /// <summary>
        /// Screenshot to get the section
        /// </summary>
        private Texture2D texture;
        /// <summary>
        /// Screenshots of Camera
        /// </summary>
        private Camera camera;

        /// <summary>
        /// Current screenshot of the target object
        /// </summary>
        public object Target
        {
            get
            {
                // Identifies which requested object this screenshot belongs to.
                return target;
            }
            set
            {
                target = value;
            }
        }

        /// <summary>
        /// Screenshot to get the section
        /// </summary>
        public Texture2D Texture
        {
            get
            {
                return texture;
            }
            // Only code inside this assembly assigns the captured texture and camera; outside
            // listeners can only read them.
            internal set
            {
                texture = value;
            }
        }

        /// <summary>
        /// Screenshots of Camera
        /// </summary>
        public Camera Camera
        {
            get
            {
                return camera;
            }
            // Holds the camera used for the shot, so listeners can tell which view produced the
            // texture.
            internal set
            {
                camera = value;
            }
        }
    }
}
