namespace Annotations;

/// <summary>
/// The validity state of a certificate at a moment, with the whole days left until it expires
/// (negative once it has expired).
/// </summary>
internal sealed class CertificateValidityResult
{
    public CertificateValidityResult(CertificateValidityState state, int daysLeft)
    {
        State = state;
        DaysLeft = daysLeft;
    }

    public CertificateValidityState State { get; }

    public int DaysLeft { get; }

    public static explicit operator CertificateValidityState(CertificateValidityResult result) => result.State;
}
