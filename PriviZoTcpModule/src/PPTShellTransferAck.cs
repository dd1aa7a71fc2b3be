/*
 * Reply to a transfer with a required uint error code at tag 1 and an optional message string at
 * tag 2. The tags and types are identical to ControllerTransferAck, so either class can decode the
 * other's bytes.
 */
using System;
using ProtoBuf;

namespace PriviZo.TcpModule
{
    /// <summary>
    /// 与游戏一致
    /// </summary>
    [Serializable, ProtoContract(Name = @"PPTShellTransferAck")]
    public class PPTShellTransferAck : global::ProtoBuf.IExtensible
    {
        public PPTShellTransferAck() { }
        private uint _ErrorCode;
        /// <summary>
        /// The "" initializer matches DefaultValue(""). An empty message is therefore not written
        /// and decodes back as "".
        /// </summary>
        private string _TimeOutOfAckMessage = "";

        /// <summary>
        /// Required, so an ErrorCode of 0 is written explicitly.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"ErrorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint ErrorCode
        {
            get { return _ErrorCode; }
            set { _ErrorCode = value; }
        }

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"TimeOutOfAckMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string TimeOutOfAckMessage
        {
            get { return _TimeOutOfAckMessage; }
            set { _TimeOutOfAckMessage = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
