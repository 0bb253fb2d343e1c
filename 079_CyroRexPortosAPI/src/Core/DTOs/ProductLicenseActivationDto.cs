using System;
using CyroRex.Portos.Core.Interfaces;

namespace CyroRex.Portos.API.Core.DTOs
{
    /// <summary>
    /// Specifies a product license activation request DTO.
    /// </summary>
    public sealed class ProductLicenseActivationDto
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicenseActivationDto"/> class.
        /// </summary>
        public ProductLicenseActivationDto()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicenseActivationDto"/> class.
        /// </summary>
        /// <param name="activation">The product license activation.</param>
        /// <exception cref="ArgumentNullException">activation</exception>
        public ProductLicenseActivationDto(ProductLicenseActivation activation)
        {
            // A null activation throws. A null license inside the activation is allowed and stays
            // null.
            if (activation == null) throw new ArgumentNullException(nameof(activation));

            this.Code = activation.Code;
            this.License = activation.License != null
                ? new ProductLicenseRequestDto(activation.License)
                : null;
        }

        /// <summary>
        /// Gets or sets the activation code.
        /// </summary>
        /// <value>
        /// The activation code.
        /// </value>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the product license request.
        /// </summary>
        /// <value>
        /// The product license request.
        /// </value>
        public ProductLicenseRequestDto License { get; set; }

        /// <summary>
        /// Converts the current instance to a model.
        /// </summary>
        /// <returns></returns>
        public ProductLicenseActivation ToModel()
        {
            // A missing license is passed on to the model as null.
            var license = this.License?.ToModel();
            return new ProductLicenseActivation(this.Code, license);
        }
    }
}
