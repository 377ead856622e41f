/*
 * Does the same work as the 32-bit serializer, but for ulong. Read returns a new boxed value from
 * ReadUInt64 and ignores the old one, and Write unboxes the value and passes it to WriteUInt64.
 */
using System;
using ProtoBuf.Meta;


namespace ProtoBuf.Serializers
{
    sealed class UInt64Serializer : IProtoSerializer
    {
        private static readonly Type expectedType = typeof(ulong);

        public UInt64Serializer(TypeModel model)
        {

        }

        bool IProtoSerializer.RequiresOldValue { get { return false; } }
        bool IProtoSerializer.ReturnsValue { get { return true; } }

        public Type ExpectedType { get { return expectedType; } }

        public object Read(object value, ProtoReader source)
        {
            return source.ReadUInt64();
        }

        public void Write(object value, ProtoWriter dest)
        {
            // Unboxing fails for anything but a boxed ulong, including a boxed long or int.
            ProtoWriter.WriteUInt64((ulong)value, dest);
        }
    }

}
