/*
 * Supplies the current local time from the system clock, not UTC.
 */
using System;

namespace CyroRex.mPOS.Fiscals.Virtual.Services.CurrentDateProviders
{
  internal class SystemCurrentDateProvider : ICurrentDateProvider
  {
    public DateTime GetCurrentDate()
    {
      return DateTime.Now;
    }
  }
}
