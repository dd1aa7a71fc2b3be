namespace PriviZo.InputEvent
{
    /// <summary>
    /// A part of the program that takes the keys the keyboard manager reports while it holds input.
    /// </summary>
    public interface IKeyboardResponser
    {
        void Response(KeyboardManager.ResonseInfo eventinfo);
    }
}
