/*
 * Defines the two protobuf messages of a PPTShell transfer. PPTShellTransfer carries a required
 * unsigned Encrypt value, an optional byte payload and an optional event id. PPTShellTransferAck
 * carries a required error code and an optional message. The optional fields carry DefaultValue
 * attributes, so protobuf-net leaves them off the wire when they equal their defaults. A reader
 * that finds them absent keeps the initial values set on the fields.
 */
using System;
using ProtoBuf;

namespace PriviZo.TcpModule.PPTShellTransferModule
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PPTShellTransfer")]
    public class PPTShellTransfer : global::ProtoBuf.IExtensible
    {
        private uint _Encrypt;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Encrypt", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Encrypt
        {
            get { return _Encrypt; }
            set { _Encrypt = value; }
        }
        /// <summary>
        /// Null by default, and a null payload is not written, so a message without field 2 leaves
        /// Data null on the reading side.
        /// </summary>
        private byte[] _Data = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"Data", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(byte[]))]
        public byte[] Data
        {
            get { return _Data; }
            set { _Data = value; }
        }
        /// <summary>
        /// An EventId of 0 equals the declared default, so it is not sent, and a reader sees the
        /// same 0 whether the sender set it or not.
        /// </summary>
        private uint _EventId = default(uint);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"EventId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint EventId
        {
            get { return _EventId; }
            set { _EventId = value; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PPTShellTransferAck")]
    public class PPTShellTransferAck : global::ProtoBuf.IExtensible
    {
        private uint _ErrorCode;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"ErrorCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint ErrorCode
        {
            get { return _ErrorCode; }
            set { _ErrorCode = value; }
        }
        /// <summary>
        /// Starts as the empty string rather than null, matching the DefaultValue, so an ack
        /// without field 2 reads back as an empty message and an empty message is never written.
        /// </summary>
        private string _TimeOutOfAckMessage = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"TimeOutOfAckMessage", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string TimeOutOfAckMessage
        {
            get { return _TimeOutOfAckMessage; }
            set { _TimeOutOfAckMessage = value; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
