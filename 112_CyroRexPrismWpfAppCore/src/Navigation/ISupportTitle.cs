namespace CyroRex.PrismWpfApp.Core.Navigation;

/// <summary>
/// A view or view model that gives the title shown in the shell.
/// </summary>
public interface ISupportTitle
{
    string Title { get; }
}
