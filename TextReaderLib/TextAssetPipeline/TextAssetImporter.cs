/*
 * Hands the content pipeline a .txt file's whole text as one string, for TextAssetProcessor to
 * encode.
 */
using System.IO;
using Microsoft.Xna.Framework.Content.Pipeline;

namespace TextReaderLib.Pipeline
{
    /// <summary>
    /// Reads a .txt file as it is.
    /// </summary>
    [ContentImporter(".txt", DisplayName = "TextAsset Importer", DefaultProcessor = "TextAssetProcessor")]
    public sealed class TextAssetImporter : ContentImporter<string>
    {
        public override string Import(string filename, ContentImporterContext context)
        {
            // File.ReadAllText honours a byte order mark and reads UTF-8 when there is none.
            return File.ReadAllText(filename);
        }
    }
}
