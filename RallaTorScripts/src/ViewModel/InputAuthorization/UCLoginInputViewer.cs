/*
 * Login field check: user name and password each return InputError.Success unless null or empty,
 * which gives InputError.Null; no length or character rules apply.
 */
using Autofac;
using RallaTor.Scripts.View;

namespace RallaTor.Scripts.ViewModel.InputAuthorization
{
    [Register]
    public class UCLoginInputViewer : IInputViewer
    {
        public InputError IsPasswordInputFormatMatch(string input)
        {
            if (string.IsNullOrEmpty(input)) return InputError.Null;
            return InputError.Success;
        }

        public InputError IsUserNameInputFormatMatch(string input)
        {
            if (string.IsNullOrEmpty(input)) return InputError.Null;
            return InputError.Success;
        }
    }
}
