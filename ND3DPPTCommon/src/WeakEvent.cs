namespace ND3DPPTCommon
{
    /// <summary>
    /// PriviZo.Snapshot.WeakEvent under this namespace's name.
    /// </summary>
    public class WeakEvent<T> : PriviZo.Snapshot.WeakEvent<T> where T : class
    {
    }
}
