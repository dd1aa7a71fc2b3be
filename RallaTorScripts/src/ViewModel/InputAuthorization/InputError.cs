namespace RallaTor.Scripts.ViewModel.InputAuthorization
{
    public enum InputError
    {
        Success,
        Null
    }
}
