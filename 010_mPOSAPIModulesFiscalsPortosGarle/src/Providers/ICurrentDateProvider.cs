using System;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Providers
{
    /// <summary>
    /// Provides current date functionality which is separated from date and time
    /// in order to prevent DateTime.Now static references and multiple calls when date is
    /// needed. This will be also used by builders which builds <see cref="Models.DailySalesReport"/>
    /// and require a current date which must be the same throughout the build. 
    /// </summary>
    internal interface ICurrentDateProvider
    {
        /// <summary>
        /// Every build step must use the one value returned here so a report gets a single date.
        /// </summary>
        DateTime GetCurrentDate();
    }
}
