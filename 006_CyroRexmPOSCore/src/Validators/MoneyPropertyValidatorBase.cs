/*
 * Base for Money checks. A non-null Money passes when its currency label is one to three
 * characters and its amount meets the restriction, while null yields Nullable. Subclasses fix the
 * restriction and nullability through the constructor chain, and the message is a fixed literal.
 */
using System.Collections.Generic;

using FluentValidation.Results;
using FluentValidation.Validators;
using CyroRex.Math;

namespace CyroRex.mPOS.Core.Validators
{
	public abstract class MoneyPropertyValidatorBase : PropertyValidator
	{
		private readonly MoneyAmountRestriction restriction;

		/// <summary>
		/// Returned as the result for a null property; it is false by default.
		/// </summary>
		public bool Nullable { get; private set; }

		public MoneyPropertyValidatorBase()
			: this(MoneyAmountRestriction.None)
		{
		}

		public MoneyPropertyValidatorBase(MoneyAmountRestriction restriction)
			: this(restriction, false)
		{
		}

		public MoneyPropertyValidatorBase(bool nullable)
			: this(MoneyAmountRestriction.None, nullable)
		{
		}

		public MoneyPropertyValidatorBase(MoneyAmountRestriction restriction, bool nullable)
			: base("Invalid money")
		{
			this.restriction = restriction;
			Nullable = nullable;
		}

		private static bool IsAmountValid(decimal amount, MoneyAmountRestriction restriction)
		{
			switch (restriction)
			{
				case MoneyAmountRestriction.PositiveAmount:
					// PositiveAmount lets zero through, and NonZeroAmount rejects only zero, so -5
					// passes it.
					return amount >= decimal.Zero;
				case MoneyAmountRestriction.NonZeroAmount:
					return amount != decimal.Zero;
				default:
					return true;
			}
		}

		protected sealed override bool IsValid(PropertyValidatorContext context)
		{
			if (context.PropertyValue != null)
			{
				Money money;

				switch (context.PropertyValue)
				{
					case Money m:
						money = m;
						break;
					default:
						// Values of any other type fail rather than throw.
						return false;
				}

				var currencyLabelOk = CurrencyLabelPropertyValidator.IsValid(money.CurrencyLabel);

				var amountOk = IsAmountValid(money.Amount, restriction);

				return currencyLabelOk && amountOk;
			}
			else
			{
				return Nullable;
			}
		}

		/// <summary>
		/// Both overrides only call the base implementation.
		/// </summary>
		public override IEnumerable<ValidationFailure> Validate(PropertyValidatorContext context)
		{
			return base.Validate(context);
		}

		protected override ValidationFailure CreateValidationError(PropertyValidatorContext context)
		{
			return base.CreateValidationError(context);
		}
	}
}
