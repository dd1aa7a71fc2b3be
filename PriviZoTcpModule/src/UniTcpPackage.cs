/*
 * Models a command-protocol packet. The layout is a 4-byte total length, then FirstOrder,
 * SecondOrder and an optional ThirdOrder as 4-byte integers, then optional extra order bytes and a
 * JSON section. Parse fills the fields from received bytes and marks bad packets through
 * isPackageValid. Serialize builds the same layout for the replies TcpModule sends.
 */
using System.Net.Sockets;
using UnityEngine;
using Newtonsoft.Json;

namespace PriviZo.TcpModule
{
    public class UniTcpPackage
    {
        public int PackageSize;
        public int FirstOrder;
        public int SecondOrder;
        public int ThirdOrder;

        public byte[] OrderExData;
        public byte[] JsonData;
        public byte[] Data;

        /// <summary>
        /// Starts true and is cleared only by Parse; TcpModule checks it before sending logon or
        /// header replies.
        /// </summary>
        public bool isPackageValid = true;//是否是有效的包

        public void Parse(byte[] data, int msgLen)
        {
            byte[] lengthByte = BitHelper.GetBytes(0, 4, data);
            //实例package之前，先判断appSocket是不是新版
            if (SocketHelper.CheckNewVersion(lengthByte))
            {
                // A prefix whose first three bytes are zero is rejected before any other field is
                // read.
                isPackageValid = false;
                return;
            }
            this.PackageSize = System.BitConverter.ToInt32(lengthByte, 0);

            // Sizes must fall between 0 and 8192, the same size as SocketClient's receive buffer.
            if (PackageSize < 0 || PackageSize > 1024 * 8)
            {
                isPackageValid = false;
                return;
            }

            byte[] firstOrderByte = BitHelper.GetBytes(4, 8, data);
            this.FirstOrder = System.BitConverter.ToInt32(firstOrderByte, 0);

            byte[] secondOrderByte = BitHelper.GetBytes(8, 12, data);
            this.SecondOrder = System.BitConverter.ToInt32(secondOrderByte, 0);

            // byteIndex comes from BitHelper.GetByteIndex searching from offset 12 and marks where
            // JsonData begins. ThirdOrder is read only when that position is 16 or more, so a
            // packet whose JSON starts at 12 keeps ThirdOrder 0.
            int byteIndex = BitHelper.GetByteIndex(12, 123, data);
            if (byteIndex >= 16)
            {
                byte[] thirdOrderByte = BitHelper.GetBytes(12, 16, data);
                this.ThirdOrder = System.BitConverter.ToInt32(thirdOrderByte, 0);
            }
            UnityEngine.Debug.Log(string.Format("## Uni ## {0} {1} {2}  ", this.FirstOrder, this.SecondOrder, this.ThirdOrder));
            int jsonLen = JsonHelper.GetJsonLength(byteIndex, data);
            OrderExData = BitHelper.GetBytes(16, byteIndex, data);
            JsonData = BitHelper.GetBytes(byteIndex, jsonLen + 1, data);

            // Reading is capped at the smaller of the received and declared lengths. Example:
            // msgLen 100 with PackageSize 80 uses 80.
            int readDataLen = msgLen < PackageSize ? msgLen : PackageSize;
            Data = BitHelper.GetBytes(jsonLen + 2, readDataLen, data);
        }

        public byte[] Serialize()
        {
            byte[] first = System.BitConverter.GetBytes(FirstOrder);
            byte[] second = System.BitConverter.GetBytes(SecondOrder);
            byte[] third = System.BitConverter.GetBytes(ThirdOrder);
            int firstByteLen = first.Length;
            int secondByteLen = second.Length;
            // ThirdOrder 0 omits the third field, which matches Parse reading it only when the
            // JSON starts at 16 or later.
            int thirdByteLen = ThirdOrder == 0 ? 0 : 4;
            int jsonLen = JsonData == null ? 0 : JsonData.Length;
            int orderEXLen = OrderExData == null ? 0 : OrderExData.Length;
            int orderByte = firstByteLen + secondByteLen + thirdByteLen + 4;
            // The length prefix counts the whole packet including itself. Example: orders 9/2/8
            // with 50 JSON bytes and no extra data give 16 + 50 = 66.
            int byteSum = orderByte + jsonLen + orderEXLen;

            byte[] tmp = new byte[byteSum];
            byte[] lenByte = System.BitConverter.GetBytes(byteSum);
            tmp = BitHelper.CopyBytes(0, 4, lenByte, tmp);
            tmp = BitHelper.CopyBytes(4, 8, first, tmp);
            tmp = BitHelper.CopyBytes(8, 12, second, tmp);
            tmp = BitHelper.CopyBytes(12, orderByte, third, tmp);
            if (orderEXLen != 0)
            {
                // When present, the extra order bytes come directly after the order fields, and
                // the JSON follows them up to byteSum.
                tmp = BitHelper.CopyBytes(orderByte, orderByte + orderEXLen, OrderExData, tmp);
                tmp = BitHelper.CopyBytes(orderByte + orderEXLen, byteSum, JsonData, tmp);
            }
            else
            {
                if (byteSum != 16)
                {
                    tmp = BitHelper.CopyBytes(orderByte, byteSum, JsonData, tmp);
                }
            }

            return tmp;
        }
    }
}
