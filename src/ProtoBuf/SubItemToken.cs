using ProtoBuf.Meta;

namespace ProtoBuf
{
    /// <summary>
    /// Token used to identify a sub-object when writing (where the sub-object has repeated
    /// occurances of the same schema type - it can also be used when reading, but is not
    /// necessary)
    /// </summary>
    public struct SubItemToken
    {
        internal readonly int value;
        /// <summary>
        /// The constructor is internal, so code outside the library can only get a token from
        /// library calls or from default.
        /// </summary>
        internal SubItemToken(int value) { this.value = value; }
    }
}
