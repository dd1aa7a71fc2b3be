using PriviZo.InputEvent;

namespace EltaTix
{
    /// <summary>
    /// The keys of one keyboard event as KeyboardInputControl hands them to its targets.
    /// </summary>
    public class ShortcutKeysResonseinfo : KeyboardManager.ResonseInfo
    {
        public ShortcutKeysResonseinfo()
        {
        }

        public ShortcutKeysResonseinfo(KeyboardManager.ResonseInfo info)
        {
            keys = info.keys;
            downKeys = info.downKeys;
            upKeys = info.upKeys;
            isKeyDown = info.isKeyDown;
            isKeyUp = info.isKeyUp;
            isKeyPress = info.isKeyPress;
        }
    }
}
