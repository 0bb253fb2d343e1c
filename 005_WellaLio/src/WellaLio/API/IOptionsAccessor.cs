/*
 * Gives access to an options value of a class type with a parameterless constructor.
 */
namespace WellaLio.API
{
    public interface IOptionsAccessor<TOptions> 
        where TOptions : class, new()
    {
        TOptions Value { get; }
    }
}
