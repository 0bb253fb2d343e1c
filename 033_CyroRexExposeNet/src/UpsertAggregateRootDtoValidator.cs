using CyroRex.Solari.DependencyInjection;

namespace CyroRex.Expose.Net;

/// <summary>
/// Represents a validator for a <typeparamref name="TDtoModel" /> when creating or updating an <see cref="Ddd.Domain.IAggregateRoot{TKey}" /> (of Guid as key type).
/// </summary>
/// <typeparam name="TDtoModel">The type of the upsert <see cref="Object" /> dto model to validate.</typeparam>
[DisableConventionalRegistration]
public abstract class UpsertAggregateRootDtoValidator<TDtoModel>
    : UpsertAggregateRootDtoValidator<Guid, TDtoModel>
{
    /// <inheritdoc />
    protected UpsertAggregateRootDtoValidator(CreateUpdateAction action, UpsertAggregateRootDtoValidatorOptions<Guid>? options = default)
        : base(action, options) { }
}
