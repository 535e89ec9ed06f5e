/*
 * Deserializes a TextAsset from XNA content by reading a 32-bit byte count, reading that many
 * bytes into a CompiledTextAsset and decoding them as UTF-16 little-endian text.
 */
using Microsoft.Xna.Framework.Content;
using System.Text;

namespace TextReaderLib
{
    /// <summary>
    /// Reads TextAsset instances from a compiled TextAsset.
    /// </summary>
    public sealed class TextAssetReader : ContentTypeReader<TextAsset>
    {
        public static string getAssemblyQualifiedName()
        {
            return typeof(TextAssetReader).AssemblyQualifiedName;
        }

        protected override TextAsset Read(ContentReader input, TextAsset existingInstance)
        {
            int arrayLength = input.ReadInt32();
            
            CompiledTextAsset arrayAsset = new CompiledTextAsset(input.ReadBytes(arrayLength));
            // Each ByteArray access returns a new clone, so the bytes are copied twice here before
            // decoding.
            return new TextAsset(Encoding.Unicode.GetString(arrayAsset.ByteArray, 0, arrayAsset.ByteArray.Length));
        }
    }
}
