namespace Commands;

internal sealed class DocumentValidationOptions
{
}
