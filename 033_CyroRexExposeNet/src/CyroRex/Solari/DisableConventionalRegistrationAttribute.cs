namespace CyroRex.Solari.DependencyInjection;

/// <summary>
/// Keeps a class out of the registration by naming convention; it is registered by hand, if at all.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class DisableConventionalRegistrationAttribute : Attribute
{
}
