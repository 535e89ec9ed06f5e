namespace TextReaderLib
{
    /// <summary>
    /// Stores a compiled TextAsset's encoded text.
    /// </summary>
    public sealed class CompiledTextAsset
    {
        /// <summary>
        /// The array passed in is kept as is, not copied, so later changes by the caller show
        /// through.
        /// </summary>
        private byte[] byteArray; //For storing compiled text asset.

        /// <summary>
        /// Initializes a new instance of CompiledTextAsset.
        /// </summary>
        /// <param name="compiledSource">
        /// A byte array representing encoded text.
        /// </param>
        public CompiledTextAsset(byte[] compiledSource)
        {
            byteArray = compiledSource;
        }

        /// <summary>
        /// Gets the stored byte array.
        /// </summary>
        public byte[] ByteArray
        {
            get
            {
                // Returns a copy each time, so callers cannot alter the stored bytes; every call
                // allocates a new array of the full length.
                return (byte[])byteArray.Clone();
            }
        }
    }
}
