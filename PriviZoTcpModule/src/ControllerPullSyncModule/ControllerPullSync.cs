/*
 * Describes the ControllerPullSync protobuf message, whose only declared field is a required
 * string key with tag 1. protobuf-net reads and writes it through the attributes below.
 */
using ProtoBuf;
using System;

namespace PriviZo.TcpModule.ControllerPullSyncModule
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ControllerPullSync")]
    public class ControllerPullSync : global::ProtoBuf.IExtensible
    {
        private string _key;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"key", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string key
        {
            get { return _key; }
            set { _key = value; }
        }
        /// <summary>
        /// Keeps wire fields this class does not declare, so they are written back on the next
        /// serialization.
        /// </summary>
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
