/*
 * Turns a string into the lowercase hex MD5 of its UTF-8 bytes; NDHttpRequest names resume temp
 * files this way.
 */
using System.Security.Cryptography;
using System.Text;

namespace HTTPModule
{
    /// <summary>
    /// 工具类对象
    /// </summary>
    class Util
    {
        ///<param name="str">要加密的字符串</param>        
        public static string GetMD5String(string str)
        {
           
            //实例化一个md5对像
            MD5 md5 = MD5.Create();
            // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
            byte[] data = Encoding.UTF8.GetBytes(str);
            return GetbyteToString(md5.ComputeHash(data));
        }

        private static string GetbyteToString(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                // x2 gives two lowercase digits per byte, so 16 digest bytes make 32 characters;
                // e.g. 0x0A becomes 0a.
                sb.Append(data[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }

}
