using System;
using ProtoBuf.Meta;

namespace ProtoBuf.Serializers
{
    sealed class UriDecorator : ProtoDecoratorBase
    {
        public UriDecorator(TypeModel model, IProtoSerializer tail)
            : base(tail) { }
        private static readonly Type expectedType = typeof(Uri);
        public override Type ExpectedType { get { return expectedType; } }
        public override bool RequiresOldValue { get { return false; } }
        public override bool ReturnsValue { get { return true; } }

        /// <summary>
        /// Writes a protocol-buffer representation of the given instance to the supplied writer.
        /// </summary>
        /// <remarks>
        /// This type does not own the output, and so does not Dispose the writer.
        /// </remarks>
        /// <param name="value">The existing instance to be serialized (cannot be null).</param>
        /// <param name="dest">The destination writer to write to.</param>
        public override void Write(object value, ProtoWriter dest)
        {
            // The Uri is stored as its AbsoluteUri text. A relative Uri throws
            // InvalidOperationException here, because AbsoluteUri only exists for absolute URIs.
            Tail.Write(((Uri)value).AbsoluteUri, dest);
        }

        /// <summary>
        /// Applies a protocol-buffer stream to an existing instance (which may be null).
        /// </summary>
        /// <param name="value">The existing instance to be modified (can be null).</param>
        /// <param name="source">The source reader to read from.</param>
        /// <returns>The read Uri, or null when the stored text is empty.</returns>
        public override object Read(object value, ProtoReader source)
        {
            object obj = Tail.Read(null, source);
            string s = (string)obj;
            // Empty text reads back as null rather than a Uri, because the Uri constructor rejects
            // an empty string.
            if (s.Length == 0) return null;
            // Any other malformed or relative text throws UriFormatException from this
            // constructor.
            return new Uri(s);
        }
    }
}
