/*
 * Maps a URI back to an EndpointKind by comparing it with the environment URIs for Playground2 and
 * then Production2.
 */
#nullable enable
namespace Assertions;
using System;

internal static class UriMapper {
  public static bool TryParseEndpoint(Uri uri, out EndpointKind endpointKind) {
    if (uri == EnvironmentUriExtensions.GetEnvironmentUri(EndpointKind.Playground2)) {
      endpointKind = EndpointKind.Playground2;
      return true;
    }

    if (uri == EnvironmentUriExtensions.GetEnvironmentUri(EndpointKind.Production2)) {
      endpointKind = EndpointKind.Production2;
      return true;
    }

    // An unmatched URI still sets Production2, so callers must check the false return before
    // trusting endpointKind.
    endpointKind = EndpointKind.Production2;
    return false;
  }
}
