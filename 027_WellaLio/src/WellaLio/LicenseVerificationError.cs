namespace WellaLio;

/// <summary>
/// Has no members. Instances compare by reference, because Equals is not overridden.
/// </summary>
public sealed class LicenseVerificationError
{
}
