/*
 * Wraps one message as a protobuf contract made of two headers and an opaque byte payload.
 * CommonHeader sits at tag 1, PPTCommonHeader at tag 2 and the payload at tag 3. Each of the three
 * classes keeps an extension object, so fields with unknown tags survive a decode and re-encode.
 * ProtobufHelper.Serialize<CommonProtocol> and DeSerialize<CommonProtocol> convert the whole
 * wrapper, including both nested headers, to and from bytes in one call.
 */
using System;
using ProtoBuf;

namespace PriviZo.TcpModule
{
    /// <summary>
    /// 通信协议的包装
    /// </summary>
    [Serializable, ProtoContract(Name = @"CommonProtocol")]
    public class CommonProtocol : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// 通用应用包的帧头
        /// </summary>
        /// <returns></returns>
        private CommonHeader _CommHeader;

        /// <summary>
        /// PPT控制器包的帧头
        /// </summary>
        /// <returns></returns>
        private PPTCommonHeader _PPTHeader;
        /// <summary>
        /// Backs Data and stays null until a payload is assigned. A null array is not written, so a
        /// decoded message with no tag 3 also leaves Data null.
        /// </summary>
        private byte[] _Data;

        /// <summary>
        /// On the wire only the tag number identifies the field; the Name is not used. Renumbering
        /// any tag in this file means peers that still use the old numbers can no longer decode
        /// these messages.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"CommHeader", DataFormat = DataFormat.Default)]
        public CommonHeader CommHeader
        {
            get { return _CommHeader; }
            set { _CommHeader = value; }
        }

        [ProtoMember(2, IsRequired = true, Name = @"PPTHeader", DataFormat = DataFormat.Default)]
        public PPTCommonHeader PPTHeader
        {
            get { return _PPTHeader; }
            set { _PPTHeader = value; }
        }

        /// <summary>
        /// With DataFormat.Default a byte array is written as one length-delimited field, so the
        /// payload bytes pass through unchanged and unparsed.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"Data", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public byte[] Data
        {
            get { return _Data; }
            set { _Data = value; }
        }
        /// <summary>
        /// Filled by protobuf-net with any fields whose tags this class does not declare, so they
        /// are written back out on re-serialization instead of being lost.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Explicit interface implementation, so this method is only reachable through an
        /// IExtensible reference. It lazily creates the extension store only when createIfMissing
        /// is true.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        /// <summary>
        /// Nested contract with its own tag numbering starting at 1; its tags do not collide with
        /// those of the outer wrapper.
        /// </summary>
        [Serializable, ProtoContract(Name = @"CommonHeader")]
        public class CommonHeader : global::ProtoBuf.IExtensible
        {
            /// <summary>
            /// 通用包指令ID，由通信模块统一分配
            /// </summary>
            /// <returns></returns>
            private uint _CommandId;
            /// <summary>
            /// 序列Id，序列ID由调用端实现唯一性，并返回
            /// </summary>
            /// <returns></returns>
            private uint _SeqId;
            /// <summary>
            /// 通用应用包的协议版本标识，目前为1
            /// </summary>
            /// <returns></returns>
            private uint _Version;

            /// <summary>
            /// 发送方的建立Tcp连接的Uid，如果是受控端，该属性为""
            /// </summary>
            /// <returns></returns>
            private string _FromUid = "";
            /// <summary>
            /// Backs BizType. The implicit default 0 matches its DefaultValue, so a 0 is omitted on
            /// encode and comes back as 0 on decode.
            /// </summary>
            private int _BizType;
            /// <summary>
            /// TwosComplement on a uint gives a plain varint: values up to 127 take one byte (e.g.
            /// 5 becomes 0x05), and values near the uint maximum take five.
            /// </summary>
            [ProtoMember(1, IsRequired = true, Name = @"CommandId", DataFormat = DataFormat.TwosComplement)]
            public uint CommandId
            {
                get { return _CommandId; }
                set { _CommandId = value; }
            }

            [ProtoMember(2, IsRequired = true, Name = @"SeqId", DataFormat = DataFormat.TwosComplement)]
            public uint SeqId
            {
                get { return _SeqId; }
                set { _SeqId = value; }
            }

            [ProtoMember(3, IsRequired = true, Name = @"Version", DataFormat = DataFormat.TwosComplement)]
            public uint Version
            {
                get { return _Version; }
                set { _Version = value; }
            }

            /// <summary>
            /// The initializer "" and DefaultValue("") must stay equal. A value equal to the
            /// DefaultValue is not written, and a decode without tag 4 leaves the initializer in
            /// place. If the two differed, a round trip would not return the original value.
            /// </summary>
            [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"FromUid", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue("")]
            public string FromUid
            {
                get { return _FromUid; }
                set { _FromUid = value; }
            }

            /// <summary>
            /// 用于区分同一 uid 下的不同受控端
            /// 默认0
            /// </summary>
            [ProtoMember(5, IsRequired = false, Name = @"BizType", DataFormat = DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(int))]
            public int BizType
            {
                get { return _BizType; }
                set { _BizType = value; }
            }

            /// <summary>
            /// Holds unknown fields for CommonHeader separately from the outer wrapper's store.
            /// </summary>
            private global::ProtoBuf.IExtension extensionObject;
            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        }

        /// <summary>
        /// Header describing sender and receiver. Tags 1 to 4 are required; 5 and 6 are optional
        /// and are omitted when they equal their defaults.
        /// </summary>
        [Serializable, ProtoContract(Name = @"PPTCommonHeader")]
        public class PPTCommonHeader : global::ProtoBuf.IExtensible
        {
            /// <summary>
            /// Deserialization creates the object through this constructor, so the field
            /// initializers below run before incoming values overwrite them.
            /// </summary>
            public PPTCommonHeader() { }
            /// <summary>
            /// 发送方的PPT壳类型：0手机端，1平板，3机顶盒
            /// </summary>
            /// <returns></returns>

            /// <summary>
            /// 受控端的android_id
            /// </summary>
            /// <returns></returns>

            /// <summary>
            /// 发送方的控制器类型，通过EBackPlayerType注册
            /// </summary>
            /// <returns></returns>
            [ProtoMember(1, IsRequired = true, Name = @"PPTShellType", DataFormat = DataFormat.TwosComplement)]
            public uint PPTShellType
            {
                get { return _PPTShellType; }
                set { _PPTShellType = value; }
            }

            [ProtoMember(2, IsRequired = true, Name = @"PPTShellId", DataFormat = DataFormat.Default)]
            public string PPTShellId
            {
                get { return _PPTShellId; }
                set { _PPTShellId = value; }
            }

            [ProtoMember(3, IsRequired = true, Name = @"ControllerType", DataFormat = DataFormat.TwosComplement)]
            public uint ControllerType
            {
                get { return _ControllerType; }
                set { _ControllerType = value; }
            }

            [ProtoMember(4, IsRequired = true, Name = @"ControllerId", DataFormat = DataFormat.Default)]
            public string ControllerId
            {
                get { return _ControllerId; }
                set { _ControllerId = value; }
            }
            /// <summary>
            /// _PPTShellId and _ControllerId have no initializer and start null. Only
            /// _ToControllerId starts as "" to match its DefaultValue.
            /// </summary>
            private uint _PPTShellType;
            private string _PPTShellId;
            private uint _ControllerType;
            private string _ControllerId;
            /// <summary>
            /// Backs ToControllerType. A value of 0 equals its DefaultValue and is left out of the
            /// encoded bytes, so a receiver cannot tell 0 apart from an absent field.
            /// </summary>
            private uint _ToControllerType;
            private string _ToControllerId = "";


            /// <summary>
            /// 接收方的控制器类型，通过EBackPlayerType注册
            /// </summary>
            /// <returns></returns>
            [ProtoMember(5, IsRequired = false, Name = @"ToControllerType", DataFormat = DataFormat.TwosComplement)]
            [global::System.ComponentModel.DefaultValue(default(uint))]
            public uint ToControllerType
            {
                get { return _ToControllerType; }
                set { _ToControllerType = value; }
            }

            /// <summary>
            /// 接收方的控制器id

            /// </summary>
            [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"ToControllerId", DataFormat = global::ProtoBuf.DataFormat.Default)]
            [global::System.ComponentModel.DefaultValue("")]
            public string ToControllerId
            {
                get { return _ToControllerId; }
                set { _ToControllerId = value; }
            }
            /// <summary>
            /// Unknown-field store for PPTCommonHeader, separate from the other two.
            /// </summary>
            private global::ProtoBuf.IExtension extensionObject;
            global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
        }

    }
}
