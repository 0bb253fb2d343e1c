namespace Printing;

internal interface IStorageCapacity
{
}
