namespace EltaTix
{
    public enum BatchOperationResult
    {
        Compeleted,
        Canceled,
        Failed,
    }
}
