using PriviZo.ActionComponent;
using System;

namespace SylaTec
{
    /// <summary>
    /// 动作数据和动作数组
    /// </summary>
    public class ActionDataIndex
    {
        /// <summary>
        /// 动作数据
        /// </summary>
        public ActionData Data;
        /// <summary>
        /// 动作数组下标
        /// </summary>
        public int Index;
    }
}
