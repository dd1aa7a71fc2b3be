/// <summary>
/// Lifecycle states of a download task.
/// </summary>
public enum TaskStatu
{
    CREATE,//创建
    PAUSE,//暂停
    CANCEL,//取消
    DOWNLOADING,//下载中
    FINISH,//任务完成
    ERROR//错误
}
