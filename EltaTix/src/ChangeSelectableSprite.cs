using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// Shows a toggle-like button as selected by swapping its sprites (normal, highlighted,
    /// disabled) for the selected ones; Restore puts the button's own sprites back.
    /// </summary>
    public class ChangeSelectableSprite : MonoBehaviour
    {
        public Sprite selectedSprite;
        public SpriteState selectedSpriteState;
        private Sprite _normalSprite;
        private SpriteState _normalSpriteState;
        private bool _isChanged;

        public void Change()
        {
            Selectable selectable = GetComponent<Selectable>();
            if (selectable == null || _isChanged)
            {
                return;
            }
            Image image = selectable.targetGraphic as Image;
            if (image != null)
            {
                _normalSprite = image.sprite;
                image.sprite = selectedSprite;
            }
            _normalSpriteState = selectable.spriteState;
            selectable.spriteState = selectedSpriteState;
            _isChanged = true;
        }

        public void Restore()
        {
            Selectable selectable = GetComponent<Selectable>();
            if (selectable == null || !_isChanged)
            {
                return;
            }
            Image image = selectable.targetGraphic as Image;
            if (image != null)
            {
                image.sprite = _normalSprite;
            }
            selectable.spriteState = _normalSpriteState;
            _isChanged = false;
        }
    }
}
