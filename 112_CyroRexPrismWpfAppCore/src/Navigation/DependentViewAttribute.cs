using System;

namespace CyroRex.PrismWpfApp.Core.Navigation;

/// <summary>
/// Declares a view shown in another region for as long as the view carrying the attribute is active.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class DependentViewAttribute : Attribute
{
    public DependentViewAttribute(string regionName, Type viewType)
    {
        RegionName = regionName ?? throw new ArgumentNullException(nameof(regionName));
        ViewType = viewType ?? throw new ArgumentNullException(nameof(viewType));
    }

    public string RegionName { get; }

    public Type ViewType { get; }
}
