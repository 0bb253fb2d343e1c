/*
 * Wraps the region manager's callback-based RequestNavigate in awaitable tasks. The navigation
 * callback completes the returned task with the NavigationResult the region manager reports.
 */
using System;
using System.Threading.Tasks;
using CyroRex.PrismWpfExtensions.Helpers;

namespace Prism.Regions
{
    public static class IRegionManagerExtensions
    {
        public static Task<NavigationResult> RequestNavigateAsync(this IRegionManager regionManager, string regionName, Uri target, NavigationParameters navigationParameters)
        {
            return TaskHelper.TaskifyCallbackMethod<NavigationResult>(navigationCallback =>
            {
                // If RequestNavigate throws before calling back, TaskifyCallbackMethod faults the
                // returned task, or cancels it on OperationCanceledException, instead of throwing.
                regionManager.RequestNavigate(regionName, target, navigationCallback, navigationParameters);
            });
        }

        public static Task<NavigationResult> RequestNavigateAsync(this IRegionManager regionManager, string regionName, string target, NavigationParameters navigationParameters)
        {
            return TaskHelper.TaskifyCallbackMethod<NavigationResult>(navigationCallback =>
            {
                regionManager.RequestNavigate(regionName, target, navigationCallback, navigationParameters);
            });
        }
    }
}
