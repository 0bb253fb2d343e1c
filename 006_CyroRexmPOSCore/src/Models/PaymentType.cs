/*
 * Versioned, validated model of a payment type, keyed by its byte Number. Property setters route
 * through the base SetValue. DeepClone copies every backing field and then the version. The id is
 * exposed both as a byte and, through IModel<string>, as its decimal string.
 */
using System.ComponentModel.DataAnnotations;
using CyroRex.Data;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Validators;
using CyroRex.Validation;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class PaymentType : VersionableModel<byte>, IPaymentType, IDeepCloneable<PaymentType>, IModel<string>
    {
        /// <summary>
        /// One static validator instance is shared by all payment types and passed to the base
        /// constructor.
        /// </summary>
        private static readonly PaymentTypeValidator validator = new PaymentTypeValidator();

        private byte number;

        private PaymentTypeCategory category;

        private bool isActive;

        private string description;

        private bool isChangeable;


        /// <summary>
        /// Defaults: active, not changeable, empty description and the Other category.
        /// </summary>
        public PaymentType()
            : base(validator) // Due to validation
        {
            isActive = true;
            isChangeable = false;
            description = string.Empty;
            category = PaymentTypeCategory.Other;
        }


        /// <summary>
        /// The key is a byte, so Number ranges over 0 to 255. For example, 7 gives the string id
        /// "7".
        /// </summary>
        [Key]
        public byte Number
        {
            get => number;
            set => SetValue(ref number, value);
        }

        public PaymentTypeCategory Category
        {
            get => category;
            set => SetValue(ref category, value);
        }

        public bool IsActive
        {
            get => isActive;
            set => SetValue(ref isActive, value);
        }

        public string Description
        {
            get => description;
            set => SetValue(ref description, value);
        }

        public bool IsChangeable
        {
            get => isChangeable;
            set => SetValue(ref isChangeable, value);
        }


        public override byte GetId()
        {
            return Number;
        }

        public PaymentType DeepClone()
        {
            // The initializer assigns backing fields instead of properties, so SetValue is not
            // invoked for the copy. The version is taken from the source only after the fields are
            // set.
            PaymentType clone = new PaymentType
            {
                number = number,
                category = category,
                isActive = isActive,
                description = description,
                isChangeable = isChangeable
            };
            clone.SetVersionFrom(this);
            return clone;
        }

        object IDeepCloneable.DeepClone()
            => DeepClone();

        /// <seealso cref="IModel{TId}.GetId"/>
        string IModel<string>.GetId()
            => GetId().ToString();
    }
}
