namespace CyroRex.Expose.Net.Querying;

/// <summary>
/// Marks a query filter.
/// </summary>
public interface IFilter
{
}
