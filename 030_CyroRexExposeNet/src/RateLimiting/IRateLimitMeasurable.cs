namespace CyroRex.Expose.Net.RateLimiting;

/// <summary>
/// A message whose size counts against the rate limit.
/// </summary>
public interface IRateLimitMeasurable
{
    RateLimitMeasure Measure();
}
