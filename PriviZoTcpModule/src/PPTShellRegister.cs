/*
 * Holds registration data as public fields rather than properties. It uses the same six tags,
 * names and types as ControllerRegister, so the two messages share one wire layout. Unlike
 * ControllerRegister, no field has an initializer, so any string not set or not present in the
 * decoded bytes stays null.
 */
using System;
using ProtoBuf;
namespace PriviZo.TcpModule
{
    /// <summary>
    /// PPT 壳注册信息
    /// </summary>
    [Serializable, ProtoContract(Name = @"PPTShellRegister")]
    public class PPTShellRegister : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Deserialization creates instances through this parameterless constructor.
        /// </summary>
        public PPTShellRegister() { }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        /// <summary>
        /// Required tag 1. It starts null, because a public field without an initializer gets the
        /// type default.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"SecureCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string SecureCode;

        /// <summary>
        /// The field starts null while its DefaultValue is "". An explicit "" is therefore omitted
        /// on encode and decodes back as null, not "".
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"UserName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string UserName;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"Password", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Password;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"AccessToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string AccessToken;

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"Mac", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Mac;

        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"Nonce", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Nonce;
    }
}
