namespace Assertions;

internal sealed class RegisterLocationOperation
{
}
