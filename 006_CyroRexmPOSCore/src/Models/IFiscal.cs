/*
 * Describes a fiscal unit by name, type, DKP and version, with its settings and an active flag.
 */
namespace CyroRex.mPOS.Core.Models
{
    public interface IFiscal
    {
        bool IsActive { get; }

        string Name { get; }

        string Type { get; }

        string DKP { get; }

        string Version { get; }

        FiscalSettings Settings { get; }
    }
}
