/*
 * Converts a payment type, keyed by its byte Number, with its category, active flag, description
 * and change flag, between model and DTO. It also carries the version held by
 * VersionableObjectDto.
 */
using System.ComponentModel.DataAnnotations;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class PaymentTypeDto : VersionableObjectDto
    {
        [Key]
        public byte Number { get; set; }

        public PaymentTypeCategory Category { get; set; }

        public bool IsActive { get; set; }

        public string Description { get; set; }

        public bool IsChangeable { get; set; }

        #region To model methods

        public PaymentType ToModel()
        {
            var model = new PaymentType
            {
                Number = Number,
                Category = Category,
                IsActive = IsActive,
                Description = Description,
                IsChangeable = IsChangeable
            };

            // The version is copied after the initializer in both directions, because the
            // initializer sets none. This call is what carries the DTO's version over to the
            // model.
            model.SetVersionFrom(this);

            return model;
        }

        #endregion

        #region Create methods

        public static PaymentTypeDto Create(PaymentType paymentType)
        {
            // A null payment type throws at once instead of failing later while its fields are
            // read.
            if (paymentType == null)
                throw new System.ArgumentNullException(nameof(paymentType));

            var dto = new PaymentTypeDto
            {
                Number = paymentType.Number,
                Category = paymentType.Category,
                IsActive = paymentType.IsActive,
                Description = paymentType.Description,
                IsChangeable = paymentType.IsChangeable
            };

            dto.SetVersionFrom(paymentType);

            return dto;
        }

        #endregion
    }
}
