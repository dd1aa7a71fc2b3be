using System.Collections.Generic;
using PriviZo.DataProvider.BaseData;

namespace CalsaVoCommon
{
    /// <summary>
    /// Lists the resource ids an element's data depends on; keyed by the element's tag.
    /// </summary>
    public interface IResourceElement
    {
        List<string> GetElementRes(BaseData itemData);
    }
}
