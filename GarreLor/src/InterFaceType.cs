namespace GarreLor
{
    /// <summary>
    /// Which entry point started a download; progress is counted differently for each.
    /// </summary>
    internal enum InterFaceType
    {
        SingleDownLoad,
        BatchDownLoad,
        PreDownLoad,
        PreDownLoadOne,
    }
}
