using System;

namespace FrameworkCore.Attribute
{
    /// <summary>
    /// Marks a VLComponent field whose value Launcher.config gives.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class VLSerializeFieldAttribute : System.Attribute
    {
    }
}
