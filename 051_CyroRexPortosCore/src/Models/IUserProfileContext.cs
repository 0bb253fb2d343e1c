/*
 * Read-only user profile: id, virtual flag, names, feature name, rights and an optional device
 * that may be null.
 */
using CyroRex.Math;

namespace CyroRex.Portos.Core.Models
{
    public interface IUserProfileContext
    {
        string Id { get; }
        bool IsVirtual { get; }
        string Name { get; }
        string UserName { get; }
        string FeatureName { get; }
        IReadOnlyUserRights Rights { get; }
        IUserProfileContextDevice? Device { get; }
    }
}
