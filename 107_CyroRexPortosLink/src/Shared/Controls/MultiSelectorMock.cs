namespace CyroRex.Portos.Link.Shared.Controls;

/// <summary>
/// Design-time selector with nothing selected.
/// </summary>
public abstract class MultiSelectorMock
{
    public int SelectedItemsCount => 0;

    public void ClearSelection()
    {
    }
}
