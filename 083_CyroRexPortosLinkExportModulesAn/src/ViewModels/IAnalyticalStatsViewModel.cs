/*
 * Bindable surface of the analytical stats screen: the computed stats, the loading flags, the
 * active fiscals for printing, and the commands to compute, copy and print. It is implemented by
 * the real view model and by a mock with sample data.
 */
namespace CyroRex.Portos.Link.ExportModules.AnalyticalStats.ViewModels
{
    using System.Collections.Generic;

    using Prism.Commands;

    using CyroRex.mPOS.Core.Models;
    using CyroRex.Portos.Link.ExportModules.AnalyticalStats.Models;

    public interface IAnalyticalStatsViewModel
    {
        AnalyticalGroupStats Stats { get; }

        bool AreStatsLoaded { get; }

        bool AreStatsLoading { get; }

        List<Fiscal> Fiscals { get; }

        AsyncDelegateCommand CalculateStatsCommand { get; }

        AsyncDelegateCommand CopyStatsCommand { get; }

        AsyncDelegateCommand<Fiscal> PrintStatsCommand { get; }
    }
}
