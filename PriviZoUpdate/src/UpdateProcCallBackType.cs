namespace PriviZo.Update
{
    public enum UpdateProcCallBackType
    {
        eUpdateCoverConfirm,
        eUpdateCoverRetry,
    }
}
