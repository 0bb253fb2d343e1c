using System;

namespace CyroRex.Expose.Net.AspNetCore;

[PublicAPI]
public class ExposeShareBackgroundServiceOptions
{
    /// <summary>
    /// Default restart time span when the service is faulted
    /// </summary>
    public static readonly TimeSpan DefaultRestartTimeSpan = TimeSpan.FromSeconds (5);

    /// <summary>
    /// Delay before retrying after a fault or after a connection ends.
    /// </summary>
    public TimeSpan RestartTimeSpan { get; set; } = DefaultRestartTimeSpan;
}
