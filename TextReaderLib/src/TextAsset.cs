namespace TextReaderLib
{
    /// <summary>
    /// Represents text data from a compiled TextAsset.
    /// </summary>
    public sealed class TextAsset
    {
        /// <summary>
        /// Holds the decoded text as given to the constructor; the class exposes no way to change
        /// it, so each loaded asset stays read-only.
        /// </summary>
        private string data;

        /// <summary>
        /// Gets the stored text data.
        /// </summary>
        public string Data
        {
            get { return data; }
        }

        /// <summary>
        /// Initializes a new instance of TextAsset.
        /// </summary>
        /// <param name="data">
        /// The text data to be stored by the object.
        /// </param>
        public TextAsset(string data)
        {
            this.data = data;
        }
    }
}
