namespace WellaLio;

internal sealed class DocumentUploader
{
}
