namespace Access;

internal sealed class BatchValidationResult
{
}
