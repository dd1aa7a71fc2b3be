/*
 * Carries a controller's registration outcome as one required uint at tag 1. The meaning of the
 * code values is not defined in this class.
 */
using System;
using ProtoBuf;

namespace PriviZo.TcpModule
{
    /// <summary>
    /// 控制器在通讯模块的注册结果反馈
    /// </summary>
    [Serializable, ProtoContract(Name = @"ControllerRegisterResult")]
    public class ControllerRegisterResult : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The field is required, so a ResultCode of 0 is still written as an explicit field.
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
