using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	/// <summary>
	/// Validator for <see cref="OrderEndpoint"/>.
	/// </summary>
	public sealed class OrderEndpointValidator : BaseFluentValidator<OrderEndpoint>
	{
		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="OrderEndpointValidator"/> class.
		/// </summary>
		public OrderEndpointValidator() : base()
		{
			RuleFor(m => m.Name)
				.NotEmpty()
					.WithMessage(ValidationMessages.NotEmpty);

			RuleFor(m => m.Type)
				.NotEmpty()
					.WithMessage(ValidationMessages.NotEmpty);

			// Address is only required for active endpoints, so an inactive endpoint may keep an
			// empty address, and a failure reports the PrinterAddr message rather than NotEmpty.
			RuleFor(printer => printer.Address)
				.NotEmpty()
					.WithMessage(ValidationMessages.PrinterAddr)
				.When(printer => printer.IsActive);
		}

		#endregion
	}
}
