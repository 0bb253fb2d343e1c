namespace CyroRex.PrismWpfApp.Abstractions.Services.AppMenu;

/// <summary>
/// Adds and removes app menu entries; a removed entry is disposed.
/// </summary>
public interface IAppMenuRegistry
{
    IAppMenuRegistry AddItem(IAppMenuItem item);

    /// <summary>
    /// Adds an entry made by the container.
    /// </summary>
    IAppMenuRegistry AddItem<T>() where T : IAppMenuItem;

    bool RemoveItem(IAppMenuItem item);

    bool RemoveItem<T>() where T : IAppMenuItem;
}
