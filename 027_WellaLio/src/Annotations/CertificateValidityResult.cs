namespace Annotations;

internal sealed class CertificateValidityResult
{
}
