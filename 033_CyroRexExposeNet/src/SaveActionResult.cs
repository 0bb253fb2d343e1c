namespace CyroRex.Expose.Net;

/// <summary>
/// Result of save database action.
/// </summary>
public enum SaveActionResult
{
    /// <summary>
    /// NotModified is 0, so an unset SaveActionResult reads as NotModified.
    /// </summary>
    NotModified,
    Created,
    Updated,
}
