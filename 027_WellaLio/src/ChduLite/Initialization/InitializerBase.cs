namespace ChduLite.Initialization;

internal abstract class InitializerBase
{
}
