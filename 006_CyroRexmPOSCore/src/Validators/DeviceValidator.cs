/*
 * Requires a device name and checks the environment name.
 */
using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class DeviceValidator
		: BaseFluentValidator<Device>
	{
		public DeviceValidator()
		{
			RuleFor(m => m.Name)
				.NotEmpty()
				.WithMessage(ValidationMessages.NotEmpty);

			// No When guard here, so EnvNamePropertyValidator runs even when EnvName is null.
			RuleFor(m => m.EnvName)
				.SetValidator(new EnvNamePropertyValidator());
		}
	}
}
