/*
 * Prefixes a label onto a UriBuilder's host in place, e.g. "api" onto "example.com" gives
 * "api.example.com".
 */
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.Client;

public static class UriBuilderExtensions
{
    public static UriBuilder WithSubdomain(this UriBuilder self, string subdomain)
    {
        self.Host = subdomain + "." + self.Host;
        return self;
    }
}
