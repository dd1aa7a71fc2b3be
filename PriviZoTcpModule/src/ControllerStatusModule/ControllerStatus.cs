/*
 * Describes the ControllerStatus protobuf message, a single required unsigned StatusCode that
 * protobuf-net reads and writes by tag 1 through the attributes below.
 */
using ProtoBuf;
using System;

namespace PriviZo.TcpModule.ControllerStatusModule
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ControllerStatus")]
    public class ControllerStatus : global::ProtoBuf.IExtensible
    {
        private uint _StatusCode;
        /// <summary>
        /// TwosComplement encodes the uint as a plain varint, and because the field is required, a
        /// StatusCode of 0 is still written.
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
