using FluentValidation;

namespace CyroRex.Expose.Net;

/// <summary>
/// Base of the validators of DTOs that create or update an aggregate root with the given key type.
/// </summary>
public abstract class UpsertAggregateRootDtoValidator<TKey, TDtoModel> : AbstractValidator<TDtoModel>
{
    protected UpsertAggregateRootDtoValidator(CreateUpdateAction action, UpsertAggregateRootDtoValidatorOptions<TKey>? options = default)
    {
        Action = action;
        Options = options;
    }

    protected CreateUpdateAction Action { get; }

    protected UpsertAggregateRootDtoValidatorOptions<TKey>? Options { get; }
}
