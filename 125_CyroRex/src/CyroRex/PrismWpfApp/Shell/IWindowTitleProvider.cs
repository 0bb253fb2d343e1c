/*
 * Exposes a single read-only title string to its consumers.
 */
namespace CyroRex.PrismWpfApp.Shell;

public interface IWindowTitleProvider
{
    string Title { get; }
}
