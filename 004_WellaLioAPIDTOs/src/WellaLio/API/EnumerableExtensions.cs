/*
 * Maps sequences of receipt item and payment DTOs to their model collections and sums amounts.
 * Each mapping calls the element's ToModel and wraps a materialised list in the model type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio.API.DTOs;

namespace WellaLio.API
{
    internal static class EnumerableExtensions
    {
        /// <summary>
        /// Null input throws ArgumentNullException; ToList runs every element's ToModel before the
        /// ReceiptItems is built.
        /// </summary>
        public static ReceiptItems ToModels(this IEnumerable<ReceiptItemDTO> self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return new ReceiptItems(self.Select(i => i.ToModel()).ToList());
        }

        /// <summary>
        /// An empty sequence sums to 0; a null sequence makes Enumerable.Sum throw, and decimal
        /// overflow throws OverflowException.
        /// </summary>
        public static decimal GetTotalAmount(this IEnumerable<ReceiptPaymentDTO> self)
        {
            return self.Sum(m => m.Amount);
        }

        /// <summary>
        /// Adds up item prices as given, e.g. 1.50 and 2.25 give 3.75.
        /// </summary>
        public static decimal GetTotalAmount(this IEnumerable<ReceiptItemDTO> self)
        {
            return self.Sum(i => i.Price);
        }

        /// <summary>
        /// Same pattern as the item overload: rejects null, then converts each payment eagerly.
        /// </summary>
        public static ReceiptPayments ToModels(this IEnumerable<ReceiptPaymentDTO> self)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return new ReceiptPayments(self.Select(i => i.ToModel()).ToList());
        }
    }
}
