/*
 * Validates a start and end time: both must be set to a non-default value, and End may equal Start
 * but must not be earlier.
 */
using FluentValidation;

namespace CyroRex.Expose.Net;

public sealed class DateTimeRangeDto
{
	public DateTime Start { get; set; }

	public DateTime End { get; set; }
}

public sealed class DateTimeRangeDtoValidator : AbstractValidator<DateTimeRangeDto>
{
	/// <summary>
	/// Shared instance, so callers need not build the rules again.
	/// </summary>
	public static readonly DateTimeRangeDtoValidator Instance = new();

	public DateTimeRangeDtoValidator()
	{
		RuleFor(m => m.Start)
			.NotEmpty();

		RuleFor(m => m.End)
			.NotEmpty()
			.GreaterThanOrEqualTo(m => m.Start);
	}
}
