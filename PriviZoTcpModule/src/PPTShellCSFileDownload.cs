/*
 * Describes a file for download. It has six required fields: RandomID, DentryID, FileSize,
 * FileCrc, FileType and FileName at tags 1 to 6. FileID at tag 7 is optional. None of the string
 * fields has an initializer, so each starts null until it is set or decoded.
 */
using System;
using ProtoBuf;

namespace PriviZo.TcpModule
{
    /// <summary>
    /// 点对点文件传送(客户端下载)
    /// </summary>
    [Serializable, ProtoContract(Name = @"PPTShellCSFileDownload")]
    public class PPTShellCSFileDownload : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// String backing fields start null. This differs from the classes whose optional strings
        /// default to "".
        /// </summary>
        private string _RandomID;
        private string _DentryID;
        /// <summary>
        /// Encoded as a varint. For example, 1,048,576 is 2^20, which needs 21 bits and so takes
        /// three 7-bit varint bytes.
        /// </summary>
        private ulong _FileSize;
        /// <summary>
        /// Also a varint. A checksum with its top bit set takes five bytes, so the encoded size
        /// changes with the value. The checksum algorithm is not set by this class.
        /// </summary>
        private uint _FileCrc;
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

        /// <summary>
        /// 文件ID，用于控制器向服务器请求文件下载
        /// </summary>
        /// <returns></returns>
        [ProtoMember(2, IsRequired = true, Name = @"DentryID", DataFormat = DataFormat.Default)]
        public string DentryID
        {
            get { return _DentryID; }
            set { _DentryID = value; }
        }

        /// <summary>
        /// 文件大小
        /// </summary>
        /// <returns></returns>
        [ProtoMember(3, IsRequired = true, Name = @"FileSize", DataFormat = DataFormat.TwosComplement)]
        public ulong FileSize
        {
            get { return _FileSize; }
            set { _FileSize = value; }
        }

        /// <summary>
        /// Required, so a FileCrc of 0 is still written explicitly.
        /// </summary>
        [ProtoMember(4, IsRequired = true, Name = @"FileCrc", DataFormat = DataFormat.TwosComplement)]
        public uint FileCrc
        {
            get { return _FileCrc; }
            set { _FileCrc = value; }
        }

        /// <summary>
        /// 文件类型（用途）
        /// </summary>
        /// <returns></returns>
        [ProtoMember(5, IsRequired = true, Name = @"FileType", DataFormat = DataFormat.TwosComplement)]
        public uint FileType
        {
            get { return _FileType; }
            set { _FileType = value; }
        }

        /// <summary>
        /// 文件名
        /// </summary>
        /// <returns></returns>
        [ProtoMember(6, IsRequired = true, Name = @"FileName", DataFormat = DataFormat.Default)]
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }
        /// <summary>
        /// Backs FileName. It is declared after its property, which has no effect on serialization
        /// because only the ProtoMember tag counts.
        /// </summary>
        private string _FileName;
        /// <summary>
        /// Backs FileID. A 0 equals its DefaultValue and is omitted, so receivers see 0 whether the
        /// sender left it unset or set it to 0.
        /// </summary>
        private uint _FileID;

        /// <summary>
        /// FileId，网盘用的大文件Id，32位非负整数
        /// </summary>
        /// <returns></returns>
        [ProtoMember(7, IsRequired = false, Name = @"FileID", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }

        /// <summary>
        /// Keeps fields with unknown tags across a decode and re-encode.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
