using PriviZo.DataProvider.BaseData;
using UnityEngine;

namespace CalsaVoCommon
{
    /// <summary>
    /// Builds one kind of slide element from its JSON under the parent; registered in the
    /// container keyed by the element's tag.
    /// </summary>
    public interface IElementFactory
    {
        BaseInstance Create(string buildParam, GameObject parent);
    }
}
