namespace PriviZo.ShapeComponent
{
    /// <summary>
    /// 图形数据
    /// </summary>
    public class ShapeGroup
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id;
        /// <summary>
        /// 图形名称
        /// </summary>
        public string name;
    }
}
