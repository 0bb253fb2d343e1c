/*
 * Read-only menu entry: title, description, target view name, active flag and sort hint.
 */
namespace CyroRex.Portos.Link.Infrastructure.Models
{
    public interface IMenuItem
    {
        bool IsActive { get; }

        string Title { get; }

        string Description { get; }

        string TargetViewName { get; }

        int SortHint { get; }
    }
}
