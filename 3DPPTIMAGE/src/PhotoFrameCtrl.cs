using Autofac;
using UnityEngine;

namespace _3DPPT_IMAGE
{
    /// <summary>
    /// Puts photo frames on image items: frame id N shows the sprite named N from the photo frame
    /// bundle on the item's "frame" child.
    /// </summary>
    [Register(Singleton = true)]
    public class PhotoFrameCtrl
    {
        private readonly string _frameBundlePath;

        /// <summary>
        /// Without a path the bundle is the one the image module set up.
        /// </summary>
        public PhotoFrameCtrl(string frameBundlePath = null)
        {
            _frameBundlePath = frameBundlePath;
        }

        /// <summary>
        /// An empty id leaves the item without a frame; an id the bundle lacks leaves the item as it
        /// was. isCreate is true while the item is built.
        /// </summary>
        public void PerformPhotoFrame(ItemImageComp item, string frameid, float framesize, bool isCreate = false)
        {
            if (string.IsNullOrEmpty(frameid) || item.transformModel == null)
            {
                return;
            }
            var sprite = LoadFrameSprite(frameid);
            if (sprite == null)
            {
                Debug.LogError("## Uni Output ## cls:PhotoFrameCtrl func:PerformPhotoFrame info: no frame " + frameid);
                return;
            }
            var frameRoot = item.transformModel.Find("frame");
            var frame = frameRoot.GetComponent<PhotoFrameItem>() ?? frameRoot.gameObject.AddComponent<PhotoFrameItem>();
            frame.SetEdgeSprite(sprite);
            frame.SetBorderFactor(framesize);
            item.SetFrameID(frameid);
            item.itemDataImage.Framesize = framesize;
            item.SetFrame(frame);
        }

        private Sprite LoadFrameSprite(string frameid)
        {
            var bundle = AssetBundle.LoadFromFile(_frameBundlePath ?? ImageCompInitialize.Instance.framePath);
            if (bundle == null)
            {
                return null;
            }
            var sprite = bundle.LoadAsset<Sprite>(frameid);
            bundle.Unload(false);
            return sprite;
        }
    }
}
