namespace CyroRex.SwissbitWormApi;

public sealed class SwissbitRequiredAction
{
}
