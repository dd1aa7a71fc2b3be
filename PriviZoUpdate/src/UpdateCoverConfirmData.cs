namespace PriviZo.Update
{
    /// <summary>
    /// 覆盖更新确认数据（lpcsUpdateType 为 "silence" 时静默更新）
    /// </summary>
    public class UpdateCoverConfirmData
    {
        public string lpcsUpdateType;
    }
}
