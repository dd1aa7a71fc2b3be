using System;

namespace PriviZo.DataProvider.DataConvert
{
    /// <summary>
    /// Marks a struct that element data holds by value; it is written and read with its fields like a class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Struct)]
    public class DataStructAttribute : Attribute
    {
    }
}
