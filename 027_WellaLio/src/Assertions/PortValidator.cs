/*
 * Rejects timeout values below 2000 milliseconds, while letting Timeout.Infinite (-1) pass even
 * though it is below that bound.
 */
#nullable enable
namespace Assertions;

using System;
using System.Threading;

internal static class PortValidator
{
  public static void ValidatePort(int miliseconds)
  {
    if (miliseconds != Timeout.Infinite && miliseconds < 2000)
    {
      throw new ArgumentOutOfRangeException("Timeout must be more than two seconds");
    }
  }
}
