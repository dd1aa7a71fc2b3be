using System.Collections;

namespace LordeMex
{
    /// <summary>
    /// ND3DPPTCommon.Task under this namespace's name.
    /// </summary>
    public class Task : ND3DPPTCommon.Task
    {
        public Task(IEnumerator c, bool autoStart = true) : base(c, autoStart)
        {
        }

        public new static Task CreateTask(IEnumerator c, bool autoStart = true)
        {
            return new Task(c, autoStart);
        }
    }
}
