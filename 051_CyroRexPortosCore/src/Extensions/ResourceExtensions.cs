/*
 * Fetches a resource's info and unwraps it, turning an absent value into an
 * InvalidOperationException for callers that cannot proceed without it.
 */
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.Extensions
{
  public static class ResourceExtensions
  {
    public static ResourceInfo RequireResourceInfo(this IResource resource)
    {
      var info = resource.GetResourceInfo();

      if (!info.HasValue)
      {
        throw new InvalidOperationException("Unable to get resource info.");
      }

      return info.Value;
    }
  }
}
