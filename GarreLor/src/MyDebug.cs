namespace GarreLor
{
    /// <summary>
    /// The resource log: errors and warnings go to Unity's log as such, everything else as a plain
    /// message.
    /// </summary>
    internal static class MyDebug
    {
        public static void Log(string msg, LogType type)
        {
            switch (type)
            {
                case LogType.ERROR:
                    UnityEngine.Debug.LogError("[ResFactory] " + msg);
                    break;
                case LogType.WARRNING:
                    UnityEngine.Debug.LogWarning("[ResFactory] " + msg);
                    break;
                default:
                    UnityEngine.Debug.Log("[ResFactory] " + msg);
                    break;
            }
        }
    }
}
