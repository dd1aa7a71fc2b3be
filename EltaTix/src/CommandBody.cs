using SylaTec;

namespace EltaTix
{
    /// <summary>
    /// 命令：类型、参数与自定义名
    /// </summary>
    public class CommandBody
    {
        public CommandType Type;
        public object Param;
        public string CustomName;
    }
}
