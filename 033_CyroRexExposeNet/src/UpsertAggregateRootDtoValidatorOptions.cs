/*
 * Abstract options base that holds an Id and a nullable concurrency stamp, each wrapped in
 * Optional and each settable only during initialization.
 */
using CyroRex.Settings;

namespace CyroRex.Expose.Net;

public abstract class UpsertAggregateRootDtoValidatorOptions<TKey>
{
	protected UpsertAggregateRootDtoValidatorOptions()
	{
	}

	public Optional<TKey> Id { get; init; }

	public Optional<string?> ConcurrencyStamp { get; init; }
}
