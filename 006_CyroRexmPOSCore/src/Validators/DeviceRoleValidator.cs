/*
 * Requires a device role to have a name and at least one right.
 */
using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;
using System.Linq;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class DeviceRoleValidator
		: BaseFluentValidator<DeviceRole>
	{
		public DeviceRoleValidator()
		{
			RuleFor(m => m.Name)
				.NotEmpty()
				.WithMessage(ValidationMessages.NotEmpty);

			RuleFor(m => m.Rights)
				.Must(RightsShouldNotBeEmpty)
				.WithMessage(ValidationMessages.NotEmpty);
		}

		/// <summary>
		/// Null gives false, and so does a zero-length array; the entries themselves are not
		/// checked.
		/// </summary>
		private bool RightsShouldNotBeEmpty(string[] rights)
		{
			return (rights != null) && (rights.Count() > 0);
		}
	}
}
