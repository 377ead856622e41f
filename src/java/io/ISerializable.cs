namespace java.io
{
    /// <summary>
    /// A record that writes itself to a stream and reads itself back.
    /// </summary>
    public interface ISerializable
    {
        /// <summary>
        /// Writes the fields.
        /// </summary>
        void Serialize(OutputStream stream);

        /// <summary>
        /// Sets the fields from what Serialize wrote.
        /// </summary>
        void Deserialize(InputStream stream);
    }
}
