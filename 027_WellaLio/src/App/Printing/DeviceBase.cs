namespace App.Printing;

/// <summary>
/// Has no members. It serves only as a common base type.
/// </summary>
internal abstract class DeviceBase
{
}
