using Newtonsoft.Json;
using System;

namespace PriviZo.MobileControl
{
    public class BitHelper
    {
        /// <summary>
        /// 获取部分byte[]值
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <param name="srcData"></param>
        /// <returns></returns>
        public static byte[] GetBytes(int startIndex, int endIndex, byte[] srcData)
        {
            byte[] data = null;
            if (srcData == null || startIndex < 0)
            {
                return data;
            }
            int lenth = endIndex - startIndex;
            if (lenth <= 0)
            {
                return data;
            }
            data = new byte[lenth];
            int index = 0;
            for (int i = startIndex; i < startIndex + lenth; i++)
            {
                if (i >= srcData.Length)
                {
                    continue;
                }
                byte d = srcData[i];
                data[index] = d;
                index++;
            }
            return data;
        }

        /// <summary>
        /// 获取第一个这个字节的位置
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="b"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static int GetByteIndex(int startIndex, byte b, byte[] data)
        {
            int position = -1;
            if (data == null)
            {
                return position;
            }
            if (startIndex > data.Length || startIndex < 0)
            {
                return position;
            }
            for (int i = startIndex; i < data.Length; i++)
            {
                if (data[i] == b)
                {
                    position = i;
                    break;
                }
            }
            return position;
        }

        /// <summary>
        /// 复制byte[]
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <param name="srcData"></param>
        /// <param name="dstData"></param>
        /// <returns></returns>
        public static byte[] CopyBytes(int startIndex, int endIndex, byte[] srcData, byte[] dstData)
        {
            if (srcData == null || dstData == null)
            {
                return dstData;
            }
            byte[] result = new byte[dstData.Length];
            result = dstData;
            int lenth = endIndex - startIndex;
            if (lenth <= 0)
            {
                return result;
            }
            int index = 0;
            for (int i = startIndex; i < startIndex + lenth; i++)
            {
                result[i] = srcData[index];
                index++;
            }
            return result;
        }

        /// <summary>
        /// 通过索引设置值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="index"></param>
        /// <param name="bitValue"></param>
        /// <returns></returns>
        public static int SetBitValue(int value, ushort index, bool bitValue = true)
        {
            int bitvalue = 1 << index;
            if (!bitValue)
                return value & (~bitvalue);
            else
                return value | bitvalue;
        }

        /// <summary>
        /// 数组补位
        /// </summary>
        /// <param name="srcData"></param>
        /// <param name="count"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static byte[] AddBytes(byte[] srcData, int count, byte b)
        {
            byte[] result = null;
            if (srcData == null || count <= 0)
            {
                return result;
            }
            result = new byte[srcData.Length + count];
            Array.Copy(srcData, result, srcData.Length);
            for (int i = srcData.Length; i < result.Length; i++)
            {
                result[i] = b;
            }
            return result;
        }

        /// <summary>
        /// Returns srcData followed by the first len bytes of appendData, so appendData must hold
        /// at least len bytes.
        /// </summary>
        public static byte[] ApendBytes(byte[] srcData, byte[] appendData, int len)
        {
            byte[] result = null;
            if (srcData == null || appendData == null)
            {
                return result;
            }
            result = new byte[len + srcData.Length];
            Array.Copy(srcData, result, srcData.Length);
            int index = 0;
            for (int i = srcData.Length; i < len + srcData.Length; i++)
            {
                result[i] = appendData[index];
                index++;
            }
            return result;
        }
    
    }
}
