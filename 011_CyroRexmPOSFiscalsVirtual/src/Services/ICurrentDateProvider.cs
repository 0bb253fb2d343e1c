/*
 * Supplies the current date as a DateTime through an interface instead of a direct clock call.
 */
using System;

namespace CyroRex.mPOS.Fiscals.Virtual.Services
{
    internal interface ICurrentDateProvider
    {
        DateTime GetCurrentDate();
    }
}
