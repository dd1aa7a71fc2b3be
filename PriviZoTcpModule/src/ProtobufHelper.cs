/*
 * Provides static helpers that turn any protobuf-net contract into a byte array and back through a
 * MemoryStream. It also reads a 4-byte length prefix from the front of a buffer.
 */
using System;
using System.IO;
using ProtoBuf;
using UnityEngine;
using System.Net;
namespace PriviZo.TcpModule
{
    public class ProtobufHelper
    {
        #region protobuf

        /// <summary>
        /// Protobuffer序列化，这个方法是向外公开的
        /// </summary>
        /// <typeparam name="T">泛型，也就是传入的类型信息，比如：ChannelData</typeparam>
        /// <returns>ChannelData</returns>
        public static byte[] Serialize<T>(T t)
        {
            // The stream's position is at its end after writing, so it is rewound to 0 before the
            // bytes are read back. Otherwise the Read call would copy nothing.
            byte[] buffer;
            using (var ms = new MemoryStream())
            {
                Serializer.Serialize<T>(ms, t);
                buffer = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(buffer, 0, buffer.Length);
                return buffer;
            }
        }


        /// <summary>
        /// Protobuffer反序列化
        /// </summary>
        /// <typeparam name="T">ChannelData</typeparam>
        /// <param name="content">需要传入的二进制字节码数据</param>
        /// <returns>ChannelData</returns>
        public static T DeSerialize<T>(byte[] content)
        {
            // The stream reads directly over the given array. A null content throws at
            // content.Length before any decoding begins.
            using (var ms = new MemoryStream(content, 0, content.Length))
            {
                T data = Serializer.Deserialize<T>(ms);
                ms.Flush();
                ms.Close();
                return data;
            }
        }
        #endregion

        /// <summary>
        /// 独处Protobuf 长度
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static int GetProtobufLen(byte[] data) {
            int dataLen = 0;
            // Buffers shorter than 4 bytes return 0, so a result of 0 can mean either a too-short
            // buffer or an encoded length of zero.
            if (data == null || data.Length < 4)
            {
                return dataLen;
            }
            Debug.Log(String.Format("## Uni Output Dev ## cls;ProtobufHelper func:GetProtobufLen head bytes : {0} {1} {2} {3} !! ",data[0],data[1],data[2],data[3]));
            // ToInt32 interprets the four returned bytes in host byte order, so on a little-endian
            // host the value is still byte-swapped at this point.
            dataLen = BitConverter.ToInt32(BitHelper.GetBytes(0, 4, data), 0);
            // 网络字节序（大端）转为主机字节序
            dataLen = IPAddress.NetworkToHostOrder(dataLen);
            return dataLen;
        }
    }
}
