using System;

namespace EltaTix
{
    /// <summary>
    /// Marks a field that UiBind.AutoSetField fills from the child at Path; Type names the
    /// component to take, else the field's own type is used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class TransformBindAttribute : Attribute
    {
        public string Path { get; private set; }
        public Type Type { get; private set; }

        public TransformBindAttribute(string path, Type type = null)
        {
            Path = path;
            Type = type;
        }
    }
}
