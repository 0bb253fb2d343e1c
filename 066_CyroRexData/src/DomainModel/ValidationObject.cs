using System;
using CyroRex.Validation;

namespace CyroRex.Data.DomainModel {
	/// <summary>
	/// Notification object that validates itself with the validator given at construction.
	/// An object built without a validator is always valid.
	/// </summary>
	[Serializable]
	public abstract class ValidationObject : NotificationObject, IValidatableObject {
		[NonSerialized]
		private readonly Lazy<IValidator> validator;

		protected ValidationObject() : this((IValidator)null) {
		}

		protected ValidationObject(IValidator validator) {
			this.validator = new Lazy<IValidator>(() => validator);
		}

		/// <summary>
		/// The factory runs once, on the first validation.
		/// </summary>
		protected ValidationObject(Func<IValidator> validatorFactory) {
			if (validatorFactory is null)
				throw new ArgumentNullException(nameof(validatorFactory));

			this.validator = new Lazy<IValidator>(validatorFactory);
		}

		/// <summary>
		/// Validates the whole object on every read.
		/// </summary>
		public bool HasErrors => this.Validate(new ValidationContext()).HasErrors;

		public virtual ValidationResult Validate(ValidationContext context) {
			if (context is null)
				throw new ArgumentNullException(nameof(context));

			var current = this.validator?.Value;
			if (current is null)
				return ValidationResult.Success;

			// A member name in the context limits validation to that property.
			return string.IsNullOrEmpty(context.MemberName)
				? current.Validate(this)
				: current.Validate(this, context.MemberName);
		}
	}
}
