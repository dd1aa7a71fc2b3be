// Stand-in for Unity's engine (UnityEngine.dll): SpriteState, a selectable's sprite per state
namespace UnityEngine.UI
{
    public partial struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }

        public Sprite pressedSprite { get; set; }

        public Sprite disabledSprite { get; set; }
    }
}
