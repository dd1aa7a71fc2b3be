/*
 * Holds a controller's registration data as six protobuf string fields. SecureCode at tag 1 is
 * required, and tags 2 to 6 are optional. Every backing field starts as "", matching its
 * DefaultValue, so unset optional fields are left out of the encoded bytes and decode back as ""
 * rather than null.
 */
using System;
using ProtoBuf;

namespace PriviZo.TcpModule
{
    /// <summary>
    /// 控制设备来注册的数据信息
    /// </summary>
    [Serializable, ProtoContract(Name = @"ControllerRegister")]
    public class ControllerRegister : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Collects fields with unknown tags during deserialization so that a re-encode keeps them.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;

        /// <summary>
        /// Initializing to "" keeps the getter non-null for a fresh object and for a decoded
        /// message that lacks the field.
        /// </summary>
        private string _SecureCode = "";
        private string _UserName = "";
        private string _Password = "";
        private string _AccessToken = "";
        private string _Mac = "";
        private string _Nonce = "";
        /// <summary>
        /// IsRequired makes protobuf-net write this field even when it equals the DefaultValue "",
        /// so tag 1 is always present in the output.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"SecureCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string SecureCode
        {
            get { return _SecureCode; }
            set { _SecureCode = value; }
        }
        /// <summary>
        /// Optional field: a "" value is skipped on encode, and a missing tag 2 decodes as the ""
        /// initializer.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = @"UserName", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        [ProtoMember(3, IsRequired = false, Name = @"Password", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        [ProtoMember(4, IsRequired = false, Name = @"AccessToken", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string AccessToken
        {
            get { return _AccessToken; }
            set { _AccessToken = value; }
        }

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"Mac", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Mac
        {
            get { return _Mac; }
            set { _Mac = value; }
        }
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"Nonce", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Nonce
        {
            get { return _Nonce; }
            set { _Nonce = value; }
        }
        /// <summary>
        /// Explicit IExtensible member that creates the extension store on demand only when
        /// createIfMissing is true.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
