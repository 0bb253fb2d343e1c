namespace Conversions;

internal abstract class DocumentUploader
{
}
