namespace CyroRex.SwissbitWormApi;

internal abstract class SwissbitCommandFailedException
{
}
