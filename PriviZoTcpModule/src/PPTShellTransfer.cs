/*
 * Carries one command as a required Encrypt flag at tag 1, optional payload bytes at tag 2 and an
 * optional EventId at tag 3. Tags and wire types match ControllerTransfer, so bytes encoded from
 * one decode into the other.
 */
using System;
using ProtoBuf;

namespace PriviZo.TcpModule
{
    /// <summary>
    /// PPT 壳指令
    /// </summary>
    [Serializable, ProtoContract(Name = @"PPTShellTransfer")]
    public class PPTShellTransfer : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// 是否加密，0不加密，1加密
        /// </summary>
        private uint _Encrypt;
        /// <summary>
        /// Null until assigned. A null payload is skipped on encode, and a missing tag 2 decodes as
        /// null.
        /// </summary>
        private byte[] _PPTShellData;
        /// <summary>
        /// Backs EventId. A 0 equals its DefaultValue and is not written, so it cannot be told
        /// apart from an absent field.
        /// </summary>
        private uint _EventId;
        [ProtoMember(1, IsRequired = true, Name = @"Encrypt", DataFormat = DataFormat.TwosComplement)]
        public uint Encrypt
        {
            get { return _Encrypt; }
            set { _Encrypt = value; }
        }

        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"PPTShellData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public byte[] PPTShellData
        {
            get { return _PPTShellData; }
            set { _PPTShellData = value; }
        }

        [ProtoMember(3, IsRequired = false, Name = @"EventId", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint EventId
        {
            get { return _EventId; }
            set { _EventId = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Parameterless constructor that deserialization uses to create instances.
        /// </summary>
        public PPTShellTransfer()
        {
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
