using CyroRex.mPOS.Core.Interfaces;
using System;

namespace CyroRex.mPOS.Core.Services
{
    /// <summary>
    /// Implementation of <see cref="IInterpolationProvider"/> where interpolation is performed by funcs provided by creator.
    /// </summary>
    /// <seealso cref="CyroRex.mPOS.Core.Interfaces.IInterpolationProvider" />
    public class DelegateInterpolationProvider : IInterpolationProvider
    {
        /// <summary>
        /// Both delegates are required, so a provider can always answer both the question and the
        /// interpolation.
        /// </summary>
        private readonly Func<string, StockTransferFormattedNumberProviderContext, bool> canInterpolateFunc;
        private readonly Func<string, StockTransferFormattedNumberProviderContext, string> interpolateFunc;


        /// <summary>
        /// Initializes a new instance of the <see cref="DelegateInterpolationProvider"/> class.
        /// </summary>
        /// <param name="canInterpolateFunc">The can interpolate function.</param>
        /// <param name="interpolateFunc">The interpolate function.</param>
        /// <exception cref="ArgumentNullException">canInterpolateFunc
        /// or
        /// interpolateFunc</exception>
        public DelegateInterpolationProvider(Func<string, StockTransferFormattedNumberProviderContext, bool> canInterpolateFunc, Func<string, StockTransferFormattedNumberProviderContext, string> interpolateFunc)
        {
            this.canInterpolateFunc = canInterpolateFunc ?? throw new ArgumentNullException(nameof(canInterpolateFunc));
            this.interpolateFunc = interpolateFunc ?? throw new ArgumentNullException(nameof(interpolateFunc));
        }

        /// <summary>
        /// Determines whether this instance can interpolate the specified token.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="context">Information about the context in which interpolation will happen.</param>
        /// <returns>
        ///   <c>true</c> if this instance can interpolate the specified token; otherwise, <c>false</c>.
        /// </returns>
        public bool CanInterpolate(string token, StockTransferFormattedNumberProviderContext context)
        {
            // The decision is left entirely to the supplied delegate. This class adds no checks on
            // the token or the context.
            return canInterpolateFunc.Invoke(token, context);
        }

        /// <summary>
        /// Interpolates the specified token.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="context">Information about the context in which interpolation will happen.</param>
        /// <returns>Interpolated value.</returns>
        public string Interpolate(string token, StockTransferFormattedNumberProviderContext context)
        {
            return interpolateFunc.Invoke(token, context);
        }

        /// <summary>
        /// Creates the specified token.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <param name="interpolateFunc">The interpolate function.</param>
        /// <returns>Interpolation provider.</returns>
        public static DelegateInterpolationProvider Create(string token, Func<string, StockTransferFormattedNumberProviderContext, string> interpolateFunc)
        {
            // Only the interpolation delegate is checked here. The token may be null, in which
            // case the provider matches only a null token.
            if (interpolateFunc is null)
            {
                throw new ArgumentNullException(nameof(interpolateFunc));
            }

            // Matching is exact, ordinal and case-sensitive string equality on the whole token.
            // For example, a provider created for "yy" does not handle "YY" or "yyyy".
            return new DelegateInterpolationProvider((t, c) => t == token, interpolateFunc);
        }
    }
}
