namespace RallaTor.Scripts.ViewModel.InputAuthorization
{
    /// <summary>
    /// Checks the login panel's input before it is sent.
    /// </summary>
    public interface IInputViewer
    {
        InputError IsPasswordInputFormatMatch(string input);

        InputError IsUserNameInputFormatMatch(string input);
    }
}
