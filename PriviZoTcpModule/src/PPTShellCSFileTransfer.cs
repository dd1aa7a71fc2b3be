/*
 * Wraps a file-transfer sub-message: a required uint CommandId at tag 1 and optional raw bytes at
 * tag 2. The bytes are not parsed here. A reader decodes ProtoData with
 * ProtobufHelper.DeSerialize<T>, using the type that matches CommandId.
 */
using System;
using ProtoBuf;

namespace PriviZo.TcpModule
{
    /// <summary>
    /// PPT 传送的文件
    /// </summary>
    [Serializable, ProtoContract(Name = @"PPTShellCSFileTransfer")]
    public class PPTShellCSFileTransfer : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Required, so CommandId is always written, even when it is 0.
        /// </summary>
        private uint _CommandId;
        /// <summary>
        /// Null until set. A null array is not written, and a decode without tag 2 leaves it null.
        /// </summary>
        private byte[] _ProtoData;

        /// <summary>
        /// 必须，指令Id
        /// </summary>
        /// <returns></returns>
        [ProtoMember(1, IsRequired = true, Name = @"CommandId", DataFormat = DataFormat.TwosComplement)]
        public uint CommandId
        {
            get { return _CommandId; }
            set { _CommandId = value; }
        }

        /// <summary>
        /// 非必须，<para>服务器端用于解释CommandId对应Protobuf数据。</para>
        /// <para>解决CommandId设计之初为了通用对应通用包，这里为了可独立工作</para>
        /// 包含：PPTShellCSFileDownload、PPTShellCSFileUpload、PPTShellCSFileResult
        /// </summary>
        /// <returns></returns>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"ProtoData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public byte[] ProtoData
        {
            get { return _ProtoData; }
            set { _ProtoData = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
