namespace Protocol
{

using System;

/// <summary>
///   Extensions for the <see cref="ProtocolLevel" /> enum.
/// </summary>
internal static class ProtocolExtensions
{
    /// <summary>
    ///   The minimum version required by some protocol levels.
    /// </summary>
    private static readonly Version MinimumVersion = new(1, 4);

    /// <summary>
    ///   Determines whether the protocol level is supported in the given version.
    /// </summary>
    /// <param name="level">The <see cref="ProtocolLevel"/></param>
    /// <param name="version">The <see cref="Version"/></param>
    /// <returns>The <see cref="bool"/></returns>
    public static bool IsSupported(this ProtocolLevel level, Version version)
    {
        // The listed levels need at least version 1.4. Every other level, including values added
        // later, is reported as supported for any version.
        return level switch
        {
            ProtocolLevel.c or ProtocolLevel.D or ProtocolLevel.d or ProtocolLevel.E or ProtocolLevel.e or ProtocolLevel.F => version >= MinimumVersion,
            _ => true
        };
    }
}
}
