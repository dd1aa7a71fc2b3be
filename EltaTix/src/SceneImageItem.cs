/*
 * A carousel cell bound to an image path. SetData shows the Bg placeholder while the texture loads
 * asynchronously, and GetTextureVector2 reports the loaded size so the list can fit its layout to
 * it.
 */
using SylaTec;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    public class SceneImageItem : BaseLoopItem<string>
    {
        private RawImage _rawImage;
        private GameObject _bg;

        protected override void Awake()
        {
            base.Awake();
            _rawImage = GetComponent<RawImage>();
            _bg = transform.Find("Bg").gameObject;
        }

        public override void SetData(string data)
        {
            base.SetData(data);

            // Bg is only raised for an empty image; a reused cell keeps its old texture until the
            // new one arrives.
            if (_rawImage.texture == null)
                _bg.SetActive(true);
            ScenePreviewDataManager.Instance.AsycGetTexture(data, texture =>
            {
                _bg.SetActive(false);
                _rawImage.texture = texture;
            });
        }

        public Vector2 GetTextureVector2()
        {
            // A texture of 16x16 or smaller in both dimensions counts as no size and returns zero.
            // For example, 16x8 gives zero, while 17x16 returns its own size.
            if (_rawImage.texture == null || (_rawImage.texture.width <= 16 && _rawImage.texture.height <= 16))
                return Vector2.zero;
            return new Vector2(_rawImage.texture.width, _rawImage.texture.height);
        }
    }
}
