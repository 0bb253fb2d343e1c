/*
 * Base for aggregate roots that adds a concurrency stamp and a private list of domain events to
 * the keyed entity. New instances get a fresh stamp, a Guid in "N" format with 32 hex digits and
 * no hyphens, while the copy constructor keeps the source's stamp. Outside code can replace the
 * stamp only through IHasSettableConcurrencyStamp. Subclasses queue events with AddDomainEvent,
 * and readers take a snapshot with GetDomainEvents and empty the list with ClearDomainEvents.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using CommunityToolkit.Diagnostics;
using CyroRex.Solari.Domain.Entities.Events;

namespace CyroRex.Solari.Domain.Entities;

public abstract class AggregateRoot<TKey> : 
    Entity<TKey>, IHasConcurrencyStamp, IHasSettableConcurrencyStamp, IGeneratesDomainEvents
{
    private readonly List<object> _domainEvents = new();

    /// <summary>
    /// Passes default(TKey) as the id, so a parameterless instance still gets a fresh stamp.
    /// </summary>
    protected AggregateRoot()
        : this(default(TKey)!)
    {
    }

    protected AggregateRoot(TKey id) 
        : base(id)
    {
        ConcurrencyStamp = Guid.NewGuid().ToString("N");
    }

    protected AggregateRoot(IHasId<TKey> entity) 
        : base(entity)
    {
        ConcurrencyStamp = Guid.NewGuid().ToString("N");
    }

    protected AggregateRoot(AggregateRoot<TKey> aggregateRoot) 
        : base(aggregateRoot)
    {
        ConcurrencyStamp = aggregateRoot.ConcurrencyStamp;
    }

    public string ConcurrencyStamp { get; protected set; }
    string IHasConcurrencyStamp.ConcurrencyStamp => ConcurrencyStamp;

    void IHasSettableConcurrencyStamp.SetConcurrencyStamp(string concurrencyStamp) 
        => ConcurrencyStamp = concurrencyStamp;

    protected void AddDomainEvent(object @event)
    {
        Guard.IsNotNull(@event, nameof(@event));

        _domainEvents.Add(@event);
    }

    IImmutableList<object> IGeneratesDomainEvents.GetDomainEvents() 
        => _domainEvents.ToImmutableList();

    void IGeneratesDomainEvents.ClearDomainEvents() 
        => _domainEvents.Clear();
}
