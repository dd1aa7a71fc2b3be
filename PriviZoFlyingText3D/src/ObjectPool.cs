namespace PriviZo.FlyingText3D
{
    /// <summary>
    /// The named object cache of PriviZo.ExtendFileData under this namespace's name.
    /// </summary>
    class ObjectPool<T> : PriviZo.ExtendFileData.ObjectPool<T> where T : UnityEngine.Object
    {
    }
}
