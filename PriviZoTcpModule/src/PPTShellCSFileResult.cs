/*
 * Reports the outcome of a file transfer as a RandomID string at tag 1 and a uint Result at tag 2;
 * both are required. The meaning of the Result values is not defined in this class.
 */
using System;
using ProtoBuf;

namespace PriviZo.TcpModule
{
    /// <summary>
    /// PPT 控制指令 返回
    /// </summary>
    [Serializable, ProtoContract(Name = @"PPTShellCSFileResult")]
    public class PPTShellCSFileResult : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// No initializer, so RandomID is null until it is set or decoded.
        /// </summary>
        private string _RandomID;

        /// <summary>
        /// Required field, so a Result of 0 is written rather than omitted.
        /// </summary>
        private uint _Result;
        /// <summary>
        /// 随机ID,6位数据，只在服务器端有效
        /// </summary>
        /// <returns></returns>
        [ProtoMember(1, IsRequired = true, Name = @"RandomID", DataFormat = DataFormat.Default)]
        public string RandomID
        {
            get { return _RandomID; }
            set { _RandomID = value; }
        }

        [ProtoMember(2, IsRequired = true, Name = @"Result", DataFormat = DataFormat.TwosComplement)]
        public uint Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
