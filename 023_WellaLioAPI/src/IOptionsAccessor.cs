/*
 * Exposes the current value of an options class having a parameterless constructor.
 */
namespace WellaLio.API;

public interface IOptionsAccessor<TOptions>
    where TOptions : class, new()
{
    TOptions Value { get; }
}
