/*
 * Maps a licence activation between its model and a settable transfer shape in both directions,
 * copying the code and converting the nested licence through its own DTO.
 */
using CyroRex.mPOS.Core.Interfaces;
using System;

namespace CyroRex.Portos.API.Core.DTOs
{
    public sealed class ProductLicenceActivationDto
    {
        public ProductLicenceActivationDto()
        {
        }

        public ProductLicenceActivationDto(ProductLicenceActivation activation)
        {
            if (activation is null)
            {
                throw new ArgumentNullException(nameof(activation));
            }

            this.Code = activation.Code;
            // A missing licence stays null here, because the nested constructor throws on null.
            this.Licence = activation.Licence is null ? null : new ProductLicenceRequestDto(activation.Licence);
        }

        public string Code { get; set; }
        public ProductLicenceRequestDto Licence { get; set; }

        public ProductLicenceActivation ToModel()
        {
            // A null licence reaches the model as null.
            var licenceRequest = this.Licence?.ToModel();
            return new ProductLicenceActivation(this.Code, licenceRequest);
        }
    }
}
