using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.ItemCut
{
    /// <summary>
    /// Keeps the crop sessions and the crop's limits.
    /// </summary>
    public class ImageCutManager
    {
        private static ImageCutManager _instance;

        public static ImageCutManager Instance
        {
            get { return _instance ?? (_instance = new ImageCutManager()); }
        }

        /// <summary>
        /// The smallest on-screen size, in pixels, a crop mask may be dragged to.
        /// </summary>
        public Vector2 CutLimitImageSize { get; set; } = new Vector2(30, 30);

        public void Release()
        {
            _instance = null;
        }

        private readonly List<ImageCutInstance> _cutImageInstances = new List<ImageCutInstance>();

        /// <summary>
        /// Every crop session begun and not removed, one a picture.
        /// </summary>
        public List<ImageCutInstance> CutImageInstances
        {
            get { return _cutImageInstances; }
        }

        /// <summary>
        /// The session being cut now, null outside a crop.
        /// </summary>
        public ImageCutInstance CurentCutInstance { get; private set; }

        /// <summary>
        /// Starts cutting with the session; an earlier session of the same picture is replaced.
        /// </summary>
        public void BeginCutImage(ImageCutInstance cutInstance)
        {
            RemoveCutInstance(cutInstance.CutData.ItemId);
            _cutImageInstances.Add(cutInstance);
            CurentCutInstance = cutInstance;
            cutInstance.UpdateCut();
        }

        /// <summary>
        /// Finishes the current cut; false when none is going on.
        /// </summary>
        public bool ConfirmCutting(bool isExitUndo = false)
        {
            if (CurentCutInstance == null)
            {
                return false;
            }
            CurentCutInstance.FinishCut();
            CurentCutInstance = null;
            return true;
        }

        /// <summary>
        /// Leaves the session's cut as it stands; a cut still open is finished.
        /// </summary>
        public void ExitCutting(ImageCutInstance cutInstance)
        {
            if (cutInstance == null)
            {
                return;
            }
            if (cutInstance.CutData.IsCutting)
            {
                cutInstance.FinishCut();
            }
            if (CurentCutInstance == cutInstance)
            {
                CurentCutInstance = null;
            }
        }

        public void RecoverImage(ImageCutInstance cutInstance)
        {
            if (cutInstance != null)
            {
                cutInstance.RecoverImage();
            }
        }

        public void RemoveCutInstance(string itemId)
        {
            _cutImageInstances.RemoveAll(instance => instance.CutData.ItemId == itemId);
            if (CurentCutInstance != null && CurentCutInstance.CutData.ItemId == itemId)
            {
                CurentCutInstance = null;
            }
        }
    }
}
