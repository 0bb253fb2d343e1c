namespace CyroRex.Solari.Ddd.Application.Contracts;

/// <summary>
/// Whether a save inserted or updated the model.
/// </summary>
public enum SaveActionResult
{
    Insert,
    Update,
}

/// <summary>
/// The saved model and what the save did.
/// </summary>
public class SaveResult<T>
{
    public SaveResult(T model, SaveActionResult action)
    {
        Model = model;
        Action = action;
    }

    public T Model { get; }

    public SaveActionResult Action { get; }
}
