using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using PriviZo.FlyingText3D;

namespace EltaTix
{
    /// <summary>
    /// One style of the word-art panel: a click chooses it, pointing at it previews it and leaving
    /// cancels the preview. The child "HighLight" marks the style the text has.
    /// </summary>
    public class WordArtItem : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public class WordArtInfoEvent : UnityEvent<WordArtJsonInfo> { }

        public WordArtInfoEvent onClick = new WordArtInfoEvent();
        public WordArtInfoEvent onPreview = new WordArtInfoEvent();
        public WordArtInfoEvent onCancelPreview = new WordArtInfoEvent();
        private WordArtJsonInfo _info;

        public WordArtType wordArtType
        {
            get { return _info == null ? WordArtType.None : _info.wordArtType; }
        }

        public void SetItem(WordArtJsonInfo info)
        {
            _info = info;
            Image icon = GetComponent<Image>();
            if (icon != null && !string.IsNullOrEmpty(info.icon))
            {
                string path = Path.Combine(Application.streamingAssetsPath, info.icon);
                if (File.Exists(path))
                {
                    Texture2D texture = new Texture2D(2, 2);
                    texture.LoadImage(File.ReadAllBytes(path));
                    icon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                }
            }
            HighLightItem(false);
        }

        public void HighLightItem(bool highLight)
        {
            Transform mark = transform.Find("HighLight");
            if (mark != null)
            {
                mark.gameObject.SetActive(highLight);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            onClick.Invoke(_info);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            onPreview.Invoke(_info);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            onCancelPreview.Invoke(_info);
        }
    }
}
