/*
 * Carries one controller command: a required Encrypt flag at tag 1, optional payload bytes at tag
 * 2 and an optional EventId at tag 3. Its tag numbers and wire types match PPTShellTransfer.
 */
using System;
using ProtoBuf;

namespace PriviZo.TcpModule
{
    /// <summary>
    /// 控制器下的控制命令
    /// </summary>
    [Serializable, ProtoContract(Name = @"ControllerTransfer")]
    public class ControllerTransfer : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Required, so the flag is written even when it is 0. This class does not interpret its
        /// value or touch Data based on it.
        /// </summary>
        private uint _Encrypt;
        /// <summary>
        /// Null until set. A null payload is not written, and a decode without tag 2 leaves it
        /// null.
        /// </summary>
        private byte[] _Data;
        /// <summary>
        /// Backs EventId. A 0 matches its DefaultValue and is omitted, so 0 and "no event id" look
        /// the same to a receiver.
        /// </summary>
        private uint _EventId;
        [ProtoMember(1, IsRequired = true, Name = @"Encrypt", DataFormat = DataFormat.TwosComplement)]
        public uint Encrypt
        {
            get { return _Encrypt; }
            set { _Encrypt = value; }
        }

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"Data", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public byte[] Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        [ProtoMember(3, IsRequired = false, Name = @"EventId", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint EventId
        {
            get { return _EventId; }
            set { _EventId = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
