using _3DPPT_IMAGE;
using PhotoWallAnimStyle;
using UnityEngine;

namespace EltaTix.UI.PhotoWall
{
    // Sits on a photo wall's object and reports each laid-out frame of the wall through
    // PWAnimCommon.UpdateRender, so the page's thumbnail follows the wall.
    public class PhotoWallController : MonoBehaviour
    {
        private PhotoWallComp _photoWall;

        public static void AddComponnetIn(Transform root, PhotoWallComp photoWall)
        {
            var controller = root.gameObject.GetComponent<PhotoWallController>();
            if (controller == null)
            {
                controller = root.gameObject.AddComponent<PhotoWallController>();
            }
            controller.Attach(photoWall);
        }

        private void Attach(PhotoWallComp photoWall)
        {
            Detach();
            _photoWall = photoWall;
            if (_photoWall != null)
            {
                _photoWall.EventOnPhotoWallFinish += OnPhotoWallDrawn;
            }
        }

        private void Detach()
        {
            if (_photoWall != null)
            {
                _photoWall.EventOnPhotoWallFinish -= OnPhotoWallDrawn;
                _photoWall = null;
            }
        }

        private void OnPhotoWallDrawn(object sender, PhotoWallEventArgs e)
        {
            PWAnimCommon.UpdateRender?.Invoke(sender, e);
        }

        private void OnDestroy()
        {
            Detach();
        }
    }
}
