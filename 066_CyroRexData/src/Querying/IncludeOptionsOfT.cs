namespace CyroRex.Data.Querying;

/// <summary>
/// Include options of <typeparamref name="TModel"/>.
/// </summary>
public class IncludeOptions<TModel> : IncludeOptions
{
    public IncludeOptions() : base(typeof(TModel))
    {
    }

    public IncludeOptions(IEnumerable<IIncludeOption> items) : base(typeof(TModel), items)
    {
    }
}
