/*
 * Describes the PPTShellStatus protobuf message, carrying one required unsigned StatusCode as
 * field 1.
 */
using ProtoBuf;
using System;

namespace PriviZo.TcpModule.PPTShellStatusModule
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PPTShellStatus")]
    public class PPTShellStatus : global::ProtoBuf.IExtensible
    {
        private uint _StatusCode;
        /// <summary>
        /// Encoded as a plain varint, and because IsRequired is set, protobuf-net writes it even
        /// when the code is 0, so the receiver always finds field 1.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"StatusCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint StatusCode
        {
            get { return _StatusCode; }
            set { _StatusCode = value; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
