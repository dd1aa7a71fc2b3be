namespace PriviZo.ThreeDChart
{
    /// <summary>
    /// Reads the chart bundle: the drag handle, the cursor and the chart materials.
    /// </summary>
    public static class Chart3DComponent
    {
        public static void Initialize(string abPath)
        {
            SingletonBase<ChartConfig>.Instance.AssetbundlePath = abPath;
            SingletonBase<ChartConfig>.Instance.LoadAssets(abPath);
        }
    }
}
