/*
 * Reply to a controller transfer: a required uint error code at tag 1 and an optional text message
 * at tag 2.
 */
using System;
using ProtoBuf;

namespace PriviZo.TcpModule
{
    /// <summary>
    /// 通讯模块返回的Ack结果信息
    /// </summary>
    [Serializable, ProtoContract(Name = @"ControllerTransferAck")]
    public class ControllerTransferAck : global::ProtoBuf.IExtensible
    {
        private uint _ErrorCode;
        /// <summary>
        /// The "" initializer matches DefaultValue(""), so an empty message is not written and a
        /// missing tag 2 decodes as "" rather than null.
        /// </summary>
        private string _TimeOutOfAckMessage = "";
        /// <summary>
        /// Required, so an ErrorCode of 0 is still present on the wire.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"ErrorCode", DataFormat = DataFormat.TwosComplement)]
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
