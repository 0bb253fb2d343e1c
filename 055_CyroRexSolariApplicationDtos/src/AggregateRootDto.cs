/*
 * Adds a concurrency stamp to the base Id DTO. The copy constructor copies the stamp along with
 * Id, and an explicit interface method can also set it.
 */
using CyroRex.Solari.Domain.Entities;

namespace CyroRex.Solari.Application.Dtos;

public class AggregateRootDto<TKey> : EntityDto<TKey>, IHasConcurrencyStamp, IHasSettableConcurrencyStamp
{
    public AggregateRootDto() { }

    /// <summary>
    /// A null root throws in the EntityDto base guard before this body reads root.ConcurrencyStamp.
    /// </summary>
    public AggregateRootDto(AggregateRootDto<TKey> root) : base(root)
    {
        ConcurrencyStamp = root.ConcurrencyStamp;
    }

    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public string ConcurrencyStamp { get; set; } = string.Empty;

    void IHasSettableConcurrencyStamp.SetConcurrencyStamp(string concurrencyStamp) => ConcurrencyStamp = concurrencyStamp;
}
