namespace CyroRex.Expose.Net.Organizations;

/// <summary>
/// What organizations can be sorted by.
/// </summary>
public enum OrganizationSortingProperty
{
    CreationTime,
    Name,
}
