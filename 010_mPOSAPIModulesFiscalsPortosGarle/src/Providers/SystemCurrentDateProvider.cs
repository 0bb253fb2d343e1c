/*
 * Supplies the current date and time from the local system clock, as local time rather than UTC.
 */
using System;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Providers
{
    internal class SystemCurrentDateProvider : ICurrentDateProvider
    {
        public DateTime GetCurrentDate()
        {
            return DateTime.Now;
        }
    }
}
