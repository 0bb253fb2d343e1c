/*
 * Contract for anything that can produce its export as raw bytes.
 */
namespace CyroRex.KrosOmegaClient.Models
{
    public interface IExportContext
    {
        byte[] ToExportBytes();
    }
}
