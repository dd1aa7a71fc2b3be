namespace GarreLor
{
    /// <summary>
    /// Work queued for the main thread.
    /// </summary>
    internal interface IEditorTask
    {
        void DoTask();
    }
}
