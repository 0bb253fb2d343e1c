namespace Printing;

internal interface IStorageWriter
{
}
