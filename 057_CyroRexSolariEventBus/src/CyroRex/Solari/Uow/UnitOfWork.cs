using CyroRex.Solari.Modularity;

namespace CyroRex.Solari.Uow;

/// <summary>
/// Gives the unit of work the current code runs in, if any.
/// </summary>
public interface IUnitOfWorkManager
{
    IUnitOfWork? Current { get; }
}

/// <summary>
/// A unit of work: changes saved together, and events published when it completes.
/// </summary>
public interface IUnitOfWork
{
    /// <summary>
    /// Adds the event, replacing an earlier one the selector matches.
    /// </summary>
    void AddOrReplaceEvent(UnitOfWorkEventRecord eventRecord, Predicate<UnitOfWorkEventRecord>? replacementSelector = null);

    Task SaveChangesAsync(CancellationToken cancellationToken = default);
}

/// <summary>
/// Publishes the events of a completed unit of work.
/// </summary>
public interface IUnitOfWorkEventPublisher
{
    Task PublishEventsAsync(IEnumerable<UnitOfWorkEventRecord> localEvents);
}

/// <summary>
/// An event waiting for its unit of work to complete.
/// </summary>
public class UnitOfWorkEventRecord
{
    public UnitOfWorkEventRecord(object eventData, long? eventOrder = null)
    {
        EventData = eventData ?? throw new ArgumentNullException(nameof(eventData));
        EventType = eventData.GetType();
        EventOrder = eventOrder;
    }

    public object EventData { get; }

    public Type EventType { get; }

    public long? EventOrder { get; }
}

public sealed class SolariUnitOfWorkModule : SolariModule
{
}
