/*
 * Fixed epoch from which every day count in the licence codes is measured.
 */
using System;

namespace CyroRex.mPOS.Licence
{
    internal static class LicenceConstants
    {
        internal static readonly DateTime BIG_BANG = new DateTime(2014, 1, 1);
    }
}
