/*
 * Result of IsExposeRequest; when that method returns true, all three properties are non-null.
 */
namespace WellaLio.API.Expose;

internal sealed class IncomingExposeRequestInfo
{
    public string? ExposeRequestId { get; init; }
    public ExposedBy? ExposedBy { get; init; }
    public string? OriginalHost { get; init; }
}
