namespace PriviZo.ThreeDChart
{
    public static class LayerID
    {
        // Unity's built-in UI layer
        public const int LayerUI = 5;
    }
}
