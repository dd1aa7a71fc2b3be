/*
 * Extension and generic helpers that map enum members to and from the text of their
 * DescriptionAttribute, using reflection. GetDescription resolves a value to its field and reads
 * the attribute. The other three methods loop over Enum.GetValues for T, compare each member's
 * description to the given string with ordinal equality, and return a match flag, the member, or
 * its position.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace EltaTix
{
    public static class EnumUtility
    {
        /// <summary>
        /// 获取枚举值上的Description
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            Type enumType = value.GetType();
            string name = Enum.GetName(enumType, value);
            if (name != null)
            {
                FieldInfo field = enumType.GetField(name);
                if (field != null)
                {
                    DescriptionAttribute attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute), false) as DescriptionAttribute;
                    if (attribute != null)
                    {
                        return attribute.Description;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// T is not constrained to an enum; Enum.GetValues throws ArgumentException for any other
        /// type. A null str matches the first member that has no description, because null == null.
        /// </summary>
        public static bool AccordDescription<T>(string str)
        {
            Type enumType = typeof(T);
            foreach (T item in Enum.GetValues(enumType))
            {
                string description = GetDescription(item as Enum);
                if (str == description)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns default(T), which is the zero value, when nothing matches. That result cannot be
        /// told apart from a real member whose value is zero.
        /// </summary>
        public static T GetValuebyDescription<T>(string str)
        {
            Type enumType = typeof(T);
            foreach (T item in Enum.GetValues(enumType))
            {
                string description = GetDescription(item as Enum);
                if (str == description)
                {
                    return item;
                }
            }
            return default(T);
        }

        /// <summary>
        /// The index counts positions in Enum.GetValues order, which sorts members by value rather
        /// than by declaration order. The method returns -1 when no member matches.
        /// </summary>
        public static int GetIndexByDescription<T>(string str)
        {
            Type enumType = typeof(T);
            int index = 0;
            foreach (T item in Enum.GetValues(enumType))
            {
                string description = GetDescription(item as Enum);
                if (str == description)
                {
                    return index;
                }
                index++;
            }
            return -1;
        }
    }
}
