/*
 * An extension over Math.Round, which rounds midpoints to even: 0.5.RoundTo(0) is 0.
 */
using System;

namespace System
{
    internal static class DoubleExtensions
    {
        public static double RoundTo(this double self, int decimals)
            => Math.Round(self, decimals);
    }
}
