namespace DuplicateResolution;

internal sealed class ResponseValidationResult
{
}
