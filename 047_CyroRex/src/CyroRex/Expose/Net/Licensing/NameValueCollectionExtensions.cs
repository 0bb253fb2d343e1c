/*
 * Flattens a NameValueCollection into a dictionary. A key with several values gets them as one
 * comma-joined string.
 */
using System.Collections.Specialized;

namespace CyroRex.Expose.Net.Licensing;

internal static class NameValueCollectionExtensions
{
    public static Dictionary<string, string> ToDictionary( this NameValueCollection nvc )
    {
        return nvc.AllKeys.ToDictionary( k => k, k => nvc[k] );
    }
}
