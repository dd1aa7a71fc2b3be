/*
 * Describes the ControllerUnRegisterResult protobuf message, whose only declared field is a
 * required unsigned ResultCode tagged 1.
 */
using ProtoBuf;
using System;

namespace PriviZo.TcpModule.ControllerUnRegisterModule
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ControllerUnRegisterResult")]
    public class ControllerUnRegisterResult : global::ProtoBuf.IExtensible
    {
        private uint _ResultCode;
        /// <summary>
        /// The code travels as a plain varint, and IsRequired makes protobuf-net write it even when
        /// it is 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"ResultCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint ResultCode
        {
            get { return _ResultCode; }
            set { _ResultCode = value; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
