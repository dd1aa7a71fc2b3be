using UnityEngine;

namespace drabeNia.Tenkoku
{
    /// <summary>
    /// Keeps the main camera's own background settings while a sky is loaded, to put them back
    /// when the sky is unloaded.
    /// </summary>
    public class Collocation
    {
        public static readonly Collocation Instance = new Collocation();

        private bool _saved = false;
        private CameraClearFlags _clearFlags;
        private Color _backgroundColor;

        public void SaveDefaultData()
        {
            var camera = Camera.main;
            if (camera == null) return;
            _clearFlags = camera.clearFlags;
            _backgroundColor = camera.backgroundColor;
            _saved = true;
        }

        public void ReSetData()
        {
            var camera = Camera.main;
            if (!_saved || camera == null) return;
            camera.clearFlags = _clearFlags;
            camera.backgroundColor = _backgroundColor;
        }
    }
}
