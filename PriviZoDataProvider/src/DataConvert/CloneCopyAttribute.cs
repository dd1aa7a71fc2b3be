using System;

namespace PriviZo.DataProvider.DataConvert
{
    /// <summary>
    /// Marks a member that DataConvertUtility.ConvertToInstance hands to the copy as the same
    /// reference instead of converting it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class CloneCopyAttribute : Attribute
    {
    }
}
