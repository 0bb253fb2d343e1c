using System;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Interfaces
{
    /// <summary>
    /// Until SetShopId is called, the shop id is 0.
    /// </summary>
    public sealed class ProductLicenseRequestBuilder
    {
        private readonly ProductLicenseRequestFeaturesBuilder featuresBuilder = new ProductLicenseRequestFeaturesBuilder();
        private uint shopId;

        public ProductLicenseRequestBuilder SetShopId(uint shopId)
        {
            this.shopId = shopId;
            return this;
        }

        /// <summary>
        /// Every call configures the same features builder, so settings from repeated calls add up.
        /// </summary>
        public ProductLicenseRequestBuilder ConfigureFeatures(Action<ProductLicenseRequestFeaturesBuilder> configure)
        {
            if (configure is null)
                throw new ArgumentNullException(nameof(configure));

            configure(featuresBuilder);
            return this;
        }

        /// <summary>
        /// The features builder is built again on each call, reflecting all configuration so far.
        /// </summary>
        public ProductLicenseRequest Build() => new ProductLicenseRequest(shopId, featuresBuilder.Build());
    }
}
