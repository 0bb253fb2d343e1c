namespace Printing;

internal interface IStorageReader
{
}
