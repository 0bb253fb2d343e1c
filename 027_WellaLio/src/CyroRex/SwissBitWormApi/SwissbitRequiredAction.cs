namespace CyroRex.SwissbitWormApi;

internal sealed class SwissbitRequiredAction
{
}
