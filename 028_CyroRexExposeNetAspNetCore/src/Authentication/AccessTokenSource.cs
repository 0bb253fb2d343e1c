/*
 * Chooses where the access token is read from; the combined value tries the header first.
 */
namespace CyroRex.Expose.Net.AspNetCore.Authentication;

public enum AccessTokenSource
{
    HeaderOrQueryString,
    Header,
    QueryString
}
