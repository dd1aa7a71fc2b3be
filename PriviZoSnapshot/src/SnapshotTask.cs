namespace PriviZo.Snapshot{
    using ND3DPPTCommon;

    /// <summary>
    /// Screenshot Task
    /// </summary>
    internal class SnapshotTask
    {
        /// <summary>
        /// The Task target
        /// </summary>
        public object target;
        /// <summary>
        /// Task object, it is used to determine the current state of the task
        /// </summary>
        public Task task;
        /// <summary>
        /// Task count, the same as the target number of attempts to grasp only
        /// </summary>
        public int count = 1;
    }
}
