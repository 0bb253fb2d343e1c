/*
 * Selects where TryGetAccessToken looks; any other value makes it throw NotSupportedException.
 */
namespace WellaLio.API.Expose;

public enum AccessTokenSource
{
    HeaderOrQueryString = 0,
    Header = 1,
    QueryString = 2
}
