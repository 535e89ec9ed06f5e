using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace TextReaderLib.Pipeline
{
    /// <summary>
    /// Writes the byte count and then the bytes, which is what TextAssetReader.Read reads.
    /// </summary>
    [ContentTypeWriter]
    public sealed class TextAssetWriter : ContentTypeWriter<CompiledTextAsset>
    {
        protected override void Write(ContentWriter output, CompiledTextAsset value)
        {
            byte[] bytes = value.ByteArray;
            output.Write(bytes.Length);
            output.Write(bytes);
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return TextAssetReader.getAssemblyQualifiedName();
        }
    }
}
