namespace CyroRex.Solari.Domain.Entities;

/// <summary>
/// A stamp that changes with every save, to detect concurrent changes.
/// </summary>
public interface IHasConcurrencyStamp
{
    string ConcurrencyStamp { get; }
}

public interface IHasSettableConcurrencyStamp
{
    void SetConcurrencyStamp(string concurrencyStamp);
}
