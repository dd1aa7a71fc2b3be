/*
 * Carries a registration outcome as one required uint at tag 1. The tag and type match
 * ControllerRegisterResult, so both messages encode the same way.
 */
using System;
using ProtoBuf;

namespace PriviZo.TcpModule
{
    /// <summary>
    /// PPT 壳在通讯模块的注册结果反馈
    /// </summary>
    [Serializable, ProtoContract(Name = @"PPTShellRegisterResult")]
    public class PPTShellRegisterResult : global::ProtoBuf.IExtensible
    {
        public PPTShellRegisterResult() {}

        private global::ProtoBuf.IExtension extensionObject;

        /// <summary>
        /// Public field serialized directly. It is required, so 0 is still written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"ResultCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint ResultCode;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
