using System.Threading.Tasks;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Shared.Controls;

namespace CyroRex.Portos.Link.Modules.Shared.Controls
{
    /// <summary>
    /// Selects fiscal printers; the options come from the server's fiscal list once it is loaded.
    /// </summary>
    public interface IFiscalMultiSelector : IMultiSelector<Fiscal>
    {
        Task EnsureDataLoaded();
    }
}
