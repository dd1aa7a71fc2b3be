namespace EltaTix
{
    /// <summary>
    /// The media bars' dropdown: the display-template dropdown with its choose-value and
    /// same-value listeners.
    /// </summary>
    public class CustomDropdownComponent : DisplayTemplateDropdown
    {
    }
}
