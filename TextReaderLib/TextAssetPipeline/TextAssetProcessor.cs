using System.Text;
using Microsoft.Xna.Framework.Content.Pipeline;

namespace TextReaderLib.Pipeline
{
    /// <summary>
    /// Encodes the text as little-endian UTF-16, the encoding TextAssetReader decodes.
    /// </summary>
    [ContentProcessor(DisplayName = "TextAsset Processor")]
    public sealed class TextAssetProcessor : ContentProcessor<string, CompiledTextAsset>
    {
        public override CompiledTextAsset Process(string input, ContentProcessorContext context)
        {
            return new CompiledTextAsset(Encoding.Unicode.GetBytes(input));
        }
    }
}
