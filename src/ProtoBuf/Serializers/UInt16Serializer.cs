/*
 * Maps ushort values to and from the protobuf stream through the reader's ReadUInt16 and the
 * writer's WriteUInt16. The model passed to the constructor is not kept.
 */
using System;
using ProtoBuf.Meta;

namespace ProtoBuf.Serializers
{
    class UInt16Serializer : IProtoSerializer
    {
        private static readonly Type expectedType = typeof(ushort);

        public UInt16Serializer(TypeModel model)
        {
            
        }

        bool IProtoSerializer.RequiresOldValue { get { return false; } }
        bool IProtoSerializer.ReturnsValue { get { return true; } }

        public virtual Type ExpectedType { get { return expectedType; } }

        public virtual object Read(object value, ProtoReader source)
        {
            return source.ReadUInt16();
        }

        public virtual void Write(object value, ProtoWriter dest)
        {
            // The cast is an unboxing, so value must be a boxed ushort exactly. A boxed int or any
            // other type throws InvalidCastException.
            ProtoWriter.WriteUInt16((ushort)value, dest);
        }
    }
}
