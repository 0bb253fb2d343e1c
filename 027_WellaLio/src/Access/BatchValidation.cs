namespace Access;

internal sealed class BatchValidation
{
}
