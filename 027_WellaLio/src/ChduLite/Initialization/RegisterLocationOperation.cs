namespace ChduLite.Initialization;

internal sealed class RegisterLocationOperation
{
}
