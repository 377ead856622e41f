/*
 * Reads and writes uint values through ProtoReader.ReadUInt32 and ProtoWriter.WriteUInt32. It
 * holds no state, and Read ignores the incoming value, which matches RequiresOldValue being false.
 */
using System;
using ProtoBuf.Meta;

namespace ProtoBuf.Serializers
{
    sealed class UInt32Serializer : IProtoSerializer
    {
        private static readonly Type expectedType = typeof(uint);

        public UInt32Serializer(TypeModel model)
        {
        }

        bool IProtoSerializer.RequiresOldValue { get { return false; } }
        bool IProtoSerializer.ReturnsValue { get { return true; } }

        public Type ExpectedType { get { return expectedType; } }

        public object Read(object value, ProtoReader source)
        {
            return source.ReadUInt32();
        }

        public void Write(object value, ProtoWriter dest)
        {
            // The cast is an unboxing, so value must be a boxed uint; a null value throws
            // NullReferenceException.
            ProtoWriter.WriteUInt32((uint)value, dest);
        }
    }
}
