/*
 * Immutable From and To pair of any type. The class is abstract, so instances come only from
 * derived types.
 */
using CyroRex.mPOS.Core.Models;
using System;
using System.Linq;

namespace CyroRex.Portos.Link.ExportModules.Sale.ViewModels
{
    public abstract class Range<T>
    {
        public Range(T from, T to)
        {
            From = from;
            To = to;
        }

        public T From { get; }

        public T To { get; }
    }
}
