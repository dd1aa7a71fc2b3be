using System;

namespace PriviZo.DataProvider.DataConvert
{
    /// <summary>
    /// Marks runtime state that DataConvertUtility leaves out of the JSON and out of copies.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class RegardlessAttribute : Attribute
    {
    }
}
