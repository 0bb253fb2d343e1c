/*
 * Describes a selection mode that a view or view-model can expose: whether it is active, its
 * title, and a cancel command with a defaulted back-arrow icon, tooltip and label.
 */
using System.Windows.Input;
using MaterialDesignThemes.Wpf;

namespace CyroRex.PrismWpfApp.Core.Navigation;

public interface ISupportSelection
{
    public bool IsSelectionActive { get; }

    public string? SelectionTitle { get; }

    public PackIconKind CancelSelectionIcon
    {
        get => PackIconKind.ArrowBack;
    }

    public string? CancelSelectionTooltip
    {
        get => default;
    }

    public string? CancelSelectionLabel
    {
        get => "Zrušiť";
    }

    public ICommand? CancelSelectionCommand { get; }
}
