/*
 * Settings a module exposes: its name, an active flag and a sort hint.
 */
namespace CyroRex.Portos.Link.Infrastructure.Services.Configuration
{
    public interface IModuleSettings
    {
        string Name { get; }

        bool IsActive { get; }

        int SortHint { get; }
    }
}
