/*
 * Carries the outcome of unregistering as one required uint at tag 1. The meaning of the code
 * values is not defined in this class.
 */
using System;
using ProtoBuf;

namespace PriviZo.TcpModule
{
    /// <summary>
    /// PPT壳在通讯模块的反注册结果
    /// </summary>
    [Serializable, ProtoContract(Name = @"PPTShellUnRegisterResult")]
    public class PPTShellUnRegisterResult : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Required field, so a ResultCode of 0 still appears on the wire.
        /// </summary>
        private uint _ResultCode;
        [ProtoMember(1, IsRequired = true, Name = @"ResultCode", DataFormat = DataFormat.TwosComplement)]
        public uint ResultCode
        {
            get { return _ResultCode; }
            set { _ResultCode = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
