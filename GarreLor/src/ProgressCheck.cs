namespace GarreLor
{
    /// <summary>
    /// Logs how far a batch of downloads has got.
    /// </summary>
    internal static class ProgressCheck
    {
        public static void ProgressBatchGet(TaskItem taskItem, int successCount, int totalCount, string taskID, string stage)
        {
            MyDebug.Log(string.Format("batch {0} {1}: {2}/{3} succeeded", taskID, stage, successCount, totalCount), LogType.NONE);
        }
    }
}
