using System;

namespace WellaLio;

/// <summary>
/// The local time differs from the network time by more than the client allows.
/// </summary>
public class InvalidTimeException : Exception
{
    public InvalidTimeException(string message) : base(message)
    { }
}
