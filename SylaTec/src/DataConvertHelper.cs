/*
 * Copies an object, preferring its own Clone and otherwise converting it through
 * DataConvertUtility. Null input returns null.
 */
using PriviZo.DataProvider.DataConvert;
using System;

namespace SylaTec
{
    public class DataConvertHelper
    {
        /// <summary>
        /// 拷贝对象的实例
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static object CopyTargetObject(object target)
        {
            object copyTarget = null;
            if (target != null)
            {
                bool isConvert = true;
                if (target is ICloneable)
                {
                    object copy = (target as ICloneable).Clone();
                    // A null clone, or a Clone that returns the same reference, does not count as
                    // a copy, so the object falls through to ConvertToInstance.
                    if (copy != null && copy != target)
                    {
                        isConvert = false;
                        copyTarget = copy;
                    }
                }

                if (isConvert)
                {
                    copyTarget = DataConvertUtility.ConvertToInstance(target);
                }
            }
            return copyTarget;
        }
    }

}
