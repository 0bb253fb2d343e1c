/*
 * Turns the document tree a subclass builds into bytes: subclasses supply the IDocument, and this
 * base class serializes it to a string and encodes it with DocumentConstants.Encoding.
 */
using CyroRex.KrosOmegaClient.Models.Documents;
using CyroRex.KrosOmegaClient.Resources;

namespace CyroRex.KrosOmegaClient.Models
{
    public abstract class ExportContext : IExportContext
    {
        internal abstract IDocument AsDocument();

        public byte[] ToExportBytes()
        {
            var exportString = AsDocument().ToExportString();
            return DocumentConstants.Encoding.GetBytes(exportString);
        }
    }
}
