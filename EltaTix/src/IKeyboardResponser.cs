namespace EltaTix
{
    /// <summary>
    /// The editor's name for PriviZo.InputEvent.IKeyboardResponser.
    /// </summary>
    public interface IKeyboardResponser : PriviZo.InputEvent.IKeyboardResponser
    {
    }
}
