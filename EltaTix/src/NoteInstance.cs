using PriviZo.DataProvider;
using PriviZo.DataProvider.BaseData;

namespace EltaTix
{
    /// <summary>
    /// 备注实例类
    /// </summary>
    public class NoteInstance : BaseInstance
    {//不是继承MonoBehaviour
    }
}
