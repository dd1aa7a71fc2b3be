using System;

namespace PriviZo.TcpModule
{
    /// <summary>
    /// 字节数操作类
    /// </summary>
    public class BitHelper
    {
        public static byte[] GetBytes(int startIndex, int endIndex, byte[] srcData)
        {
            byte[] dstData = null;
            if (srcData == null || startIndex < 0)
            {
                return dstData;
            }
            int len = endIndex - startIndex;

            if (len <= 0)
            {
                return dstData;
            }
            else
            {
                dstData = new byte[len];
            }

            int index = 0;
            for (int i = startIndex; i < startIndex + len; i++)
            {
                if (i < srcData.Length)
                {
                    byte b = srcData[i];
                    dstData[index] = b;
                    index++;
                }
            }
            return dstData;
        }

        public static int GetByteIndex(int startIndex, byte b, byte[] data)
        {
            int ret = -1;
            if (data == null)
            {
                return ret;
            }

            if (startIndex > data.Length || startIndex < 0)
            {
                return ret;
            }

            for (int i = startIndex; i < data.Length; i++)
            {
                if (data[i] == b)
                {
                    ret = i;
                    break;
                }
            }
            return ret;
        }

        public static byte[] CopyBytes(int startIndex, int endIndex, byte[] srcData, byte[] dstData)
        {
            if (srcData == null || dstData == null)
            {
                return dstData;
            }

            byte[] ret = new byte[dstData.Length];
            ret = dstData;

            int len = endIndex - startIndex;
            if (len <= 0)
            {
                return ret;
            }
            int index = 0;
            for (int i = startIndex; i < startIndex + len; i++)
            {
                ret[i] = srcData[index];
                index++;
            }

            return ret;
        }

        public static int SetBitValue(int value, ushort index, bool bitValue = true)
        {
            int tmp = 1 << index;
            if (!bitValue)
            {
                return (value & (~tmp));
            }

            return (value | tmp);
        }

        public static byte[] AddBytes(byte[] srcData, int count, byte b = 0x00)
        {
            byte[] tmp = null;
            if (srcData == null || count <= 0)
            {
                return tmp;
            }

            tmp = new byte[srcData.Length + count];

            Array.Copy(srcData, tmp, srcData.Length);

            for (int i = srcData.Length; i < tmp.Length; i++)
            {
                tmp[i] = b;
            }

            return tmp;
        }

        public static byte[] ApendBytes(byte[] srcData, byte[] appendData, int len)
        {
            byte[] tmp = null;

            if (srcData == null || appendData == null)
            {
                return tmp;
            }

            tmp = new byte[len + srcData.Length];

            Array.Copy(srcData, tmp, srcData.Length);

            int index = 0;
            for (int i = srcData.Length; i < len + srcData.Length; i++)
            {
                tmp[i] = appendData[index];
                index++;
            }

            return tmp;
        }
    }
}
