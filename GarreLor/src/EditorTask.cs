namespace GarreLor
{
    /// <summary>
    /// A queued main-thread task that runs the delegate it was made with.
    /// </summary>
    public class EditorTask : IEditorTask
    {
        public delegate void DoEditorTask();

        private readonly DoEditorTask m_Task;

        public EditorTask(DoEditorTask task)
        {
            m_Task = task;
        }

        public void DoTask()
        {
            if (m_Task != null)
            {
                m_Task();
            }
        }
    }
}
