/*
 * Declares callback delegate types taking nothing, an int, a string or an object.
 */
namespace EmojiPanelComponent.APPCommon
{
    public delegate void DelegateVoid();
    public delegate void DelegateInt(int value);
    public delegate void DelegateString(string value);
    public delegate void DelegateObject(object obj);
}
