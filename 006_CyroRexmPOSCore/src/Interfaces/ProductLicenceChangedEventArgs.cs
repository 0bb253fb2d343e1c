using System;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Interfaces
{
    /// <summary>
    /// Product licence changed arguments.
    /// </summary>
    public sealed class ProductLicenceChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicenceChangedEventArgs" /> class.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        public ProductLicenceChangedEventArgs(ProductLicence oldValue, ProductLicence newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        /// <summary>
        /// Gets the old value.
        /// </summary>
        public ProductLicence OldValue { get; }

        /// <summary>
        /// Gets the new value.
        /// </summary>
        public ProductLicence NewValue { get; }
    }
}
