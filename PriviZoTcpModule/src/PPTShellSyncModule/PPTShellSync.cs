/*
 * Describes the PPTShellSync protobuf message, a pair of required strings: key as field 1 and
 * value as field 2. protobuf-net matches them on the wire by these tag numbers, not by their
 * names.
 */
using ProtoBuf;
using System;

namespace PriviZo.TcpModule.PPTShellSyncModule
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PPTShellSync")]
    public class PPTShellSync : global::ProtoBuf.IExtensible
    {
        private string _key;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"key", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string key
        {
            get { return _key; }
            set { _key = value; }
        }
        private string _value;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"value", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string value
        {
            // Inside this setter, value is the assigned argument, not the property, so the backing
            // field receives the new string.
            get { return _value; }
            set { _value = value; }
        }
        private ProtoBuf.IExtension extensionObject;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
