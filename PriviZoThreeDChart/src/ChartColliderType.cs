namespace PriviZo.ThreeDChart
{
    public enum ChartColliderType
    {
        None,
        BoxCollider,
        MeshCollider
    }
}
