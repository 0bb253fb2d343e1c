namespace CollectionExtensions;

internal interface CertificateMemory
{
}
