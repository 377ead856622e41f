// Stands in for the parts of protobuf-net 2.4.4 that the package keeps internal (IProtoSerializer,
// ProtoDecoratorBase) and that src/ProtoBuf/Serializers build on; the rest comes from the package.
using System;

namespace ProtoBuf.Serializers
{
    /// <summary>
    /// Writes and reads one member type through protobuf-net's ProtoWriter and ProtoReader.
    /// </summary>
    public interface IProtoSerializer
    {
        /// <summary>The type that this serializer writes and reads.</summary>
        Type ExpectedType { get; }

        /// <summary>Writes <paramref name="value"/> (not null) to <paramref name="dest"/>.</summary>
        void Write(object value, ProtoWriter dest);

        /// <summary>Reads a value, given the member's existing value when RequiresOldValue.</summary>
        object Read(object value, ProtoReader source);

        /// <summary>True when Read needs the member's existing value.</summary>
        bool RequiresOldValue { get; }

        /// <summary>True when Read returns the value to store.</summary>
        bool ReturnsValue { get; }
    }

    /// <summary>
    /// A serializer that changes the value on its way to and from another one, its tail.
    /// </summary>
    public abstract class ProtoDecoratorBase : IProtoSerializer
    {
        /// <summary>The serializer that writes and reads the changed value.</summary>
        protected readonly IProtoSerializer Tail;

        protected ProtoDecoratorBase(IProtoSerializer tail)
        {
            Tail = tail;
        }

        public abstract Type ExpectedType { get; }
        public abstract bool ReturnsValue { get; }
        public abstract bool RequiresOldValue { get; }
        public abstract void Write(object value, ProtoWriter dest);
        public abstract object Read(object value, ProtoReader source);
    }
}
