using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.API.Core.DTOs
{
    /// <summary>
    /// Specifies product license request DTO.
    /// </summary>
    public sealed class ProductLicenseRequestDto
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicenseRequestDto"/> class.
        /// </summary>
        public ProductLicenseRequestDto()
        {
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="ProductLicenseRequestDto"/> class.
        /// </summary>
        /// <param name="request">The product license request.</param>
        /// <exception cref="ArgumentNullException">request</exception>
        public ProductLicenseRequestDto(ProductLicenseRequest request)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));

            this.ShopId = request.ShopId;
            // Features must not be null here, or Select throws. The DTO list does not share
            // storage with the request.
            this.Features = request.Features
                .Select(i => new ProductLicenseRequestFeatureDto(i))
                .ToList();
        }

        /// <summary>
        /// Gets or sets the shop identifier.
        /// </summary>
        /// <value>
        /// The shop identifier.
        /// </value>
        public uint ShopId { get; set; }

        /// <summary>
        /// Gets or sets the features.
        /// </summary>
        /// <value>
        /// The features.
        /// </value>
        public List<ProductLicenseRequestFeatureDto> Features { get; set; }

        /// <summary>
        /// Converts the current instance to a model.
        /// </summary>
        /// <returns></returns>
        public ProductLicenseRequest ToModel()
        {
            // A null feature list becomes an empty array, so Build always gets a collection.
            var features = this.Features
                ?.Select(i => i.ToModel())
                .ToArray()
                ?? Array.Empty<ProductLicenseRequestFeature>();

            // The model is built through the builder, so any checks the builder makes also apply
            // to DTO input.
            return new ProductLicenseRequestBuilder()
                .SetShopId(this.ShopId)
                .ConfigureFeatures(builder => builder.Set(features))
                .Build();
        }
    }
}
