/*
 * Try-parse signature that turns a raw string into a typed value and reports success.
 */
namespace CyroRex.Portos.API.Helpers
{
    public delegate bool IntervalValueTryParserDelegate<T>(string rawValue, out T value);
}
