/*
 * Abstract options base that holds a nullable concurrency stamp, which can be set only during
 * initialization.
 */
namespace CyroRex.Expose.Net;

public abstract class UpdateAggregateRootDtoValidatorOptions
{
	protected UpdateAggregateRootDtoValidatorOptions()
	{
	}

	public string? ConcurrencyStamp { get; init; }
}
