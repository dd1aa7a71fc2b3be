/*
 * Reports a file upload with three required fields, RandomID, ServerPath and FileType at tags 1 to
 * 3, and FileID at optional tag 4. FileType and FileID use different tag numbers than in
 * PPTShellCSFileDownload (5 and 7 there), so bytes of one message cannot be decoded as the other
 * without fields landing in the wrong place.
 */
using System;
using ProtoBuf;

namespace PriviZo.TcpModule
{
    /// <summary>
    /// 点对点文件传送（控制器传送状态反馈）
    /// </summary>
    [Serializable, ProtoContract(Name = @"PPTShellCSFileUpload")]
    public class PPTShellCSFileUpload : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Both string fields start null because they have no initializer.
        /// </summary>
        private string _RandomID;
        private string _ServerPath;
        /// <summary>
        /// Required, so FileType is written even when it is 0.
        /// </summary>
        private uint _FileType;
        /// <summary>
        /// 随机ID,6位数据，只在服务器端有效
        /// </summary>
        /// <returns></returns>
        [ProtoMember(1, IsRequired = true, Name = @"RandomID", DataFormat = DataFormat.Default)]
        public string RandomID
        {
            get { return _RandomID; }
            set { _RandomID = value; }
        }

        [ProtoMember(2, IsRequired = true, Name = @"ServerPath", DataFormat = DataFormat.Default)]
        public string ServerPath
        {
            get { return _ServerPath; }
            set { _ServerPath = value; }
        }

        [ProtoMember(3, IsRequired = true, Name = @"FileType", DataFormat = DataFormat.TwosComplement)]
        public uint FileType
        {
            get { return _FileType; }
            set { _FileType = value; }
        }

        /// <summary>
        /// Backs FileID. Because it matches DefaultValue(0), a 0 is omitted on encode and restored
        /// as 0 on decode.
        /// </summary>
        private uint _FileID;
        /// <summary>
        /// FileId，网盘用的大文件Id，32位非负整数
        /// </summary>
        /// <returns></returns>
        [ProtoMember(4, IsRequired = false, Name = @"FileID", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }
        /// <summary>
        /// Stores fields with unknown tags so that re-serialization writes them back.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
