using System;
using ProtoBuf;

namespace PriviZo.TcpModule
{
    /// <summary>
    /// Data passed through the room server: a TCP package when IsProtoData is 0, a serialized
    /// PPTShellCSFileTransfer when it is 1.
    /// </summary>
    [Serializable, ProtoContract(Name = @"TransferData")]
    public class TransferData : global::ProtoBuf.IExtensible
    {
        private uint _IsProtoData;
        private byte[] _Data;

        [ProtoMember(1, IsRequired = false, Name = @"IsProtoData", DataFormat = DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint IsProtoData
        {
            get { return _IsProtoData; }
            set { _IsProtoData = value; }
        }

        [ProtoMember(2, IsRequired = false, Name = @"Data", DataFormat = DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public byte[] Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
