namespace Commands;

internal sealed class DocumentValidationScope
{
}
