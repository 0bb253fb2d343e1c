/*
 * Maps payment types between the PaymentType model and a DTO keyed by Number. ToModel sets every
 * field on a new model between BeginInit and EndInit and copies the version from the DTO; Create
 * copies the fields back and takes the version straight from the model with SetVersionFrom.
 */
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;
using System;
using System.ComponentModel.DataAnnotations;

namespace CyroRex.mPOS.Core.DTOs
{
    public class PaymentTypeDto : VersionableObjectDto
    {
        /// <summary>
        /// Being a byte, the key ranges from 0 to 255.
        /// </summary>
        [Key]
        public byte Number { get; set; }

        public PaymentTypeCategory Category { get; set; }

        public bool IsActive { get; set; }

        public string Description { get; set; }

        public bool IsChangeable { get; set; }

        public PaymentType ToModel()
        {
            var result = new PaymentType();
            result.BeginInit();
            result.Number = Number;
            result.Category = Category;
            result.IsActive = IsActive;
            result.Description = Description;
            result.IsChangeable = IsChangeable;
            // The version is copied before EndInit, like every other property.
            result.SetVersionFrom(this);
            result.EndInit();
            return result;
        }

        public static PaymentTypeDto Create(PaymentType paymentType)
        {
            if (paymentType is null)
                throw new ArgumentNullException(nameof(paymentType));

            var result = new PaymentTypeDto
            {
                Number = paymentType.Number,
                Category = paymentType.Category,
                IsActive = paymentType.IsActive,
                Description = paymentType.Description,
                IsChangeable = paymentType.IsChangeable,
            };

            result.SetVersionFrom(paymentType);
            return result;
        }
    }
}
