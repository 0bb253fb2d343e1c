/*
 * Read-only description of a fiscal entry: activity flag, name, type, DKP, version and read-only
 * settings.
 */
using CyroRex.Portos.Core.Interfaces;

namespace CyroRex.Portos.Core.Models
{
    public interface IFiscal
    {
        bool IsActive { get; }
        string Name { get; }
        string Type { get; }
        string DKP { get; }
        string Version { get; }
        IReadOnlySettings Settings { get; }
    }
}
