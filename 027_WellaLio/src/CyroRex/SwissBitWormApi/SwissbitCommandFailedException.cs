namespace CyroRex.SwissbitWormApi;

public abstract class SwissbitCommandFailedException
{
}
