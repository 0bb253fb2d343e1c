namespace Printing;

internal abstract class ChduStorageBase
{
}
