using System;

namespace CyroRex.Portos.Core.Interfaces
{
    /// <summary>
    /// The licence asked for: the shop and the features it is to carry. Built by <see cref="ProductLicenseRequestBuilder"/>.
    /// </summary>
    public sealed class ProductLicenseRequest
    {
        public ProductLicenseRequest(uint shopId, ProductLicenseRequestFeatures features)
        {
            ShopId = shopId;
            Features = features ?? throw new ArgumentNullException(nameof(features));
        }

        public uint ShopId { get; }

        public ProductLicenseRequestFeatures Features { get; }
    }
}
