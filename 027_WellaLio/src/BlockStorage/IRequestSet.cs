namespace BlockStorage;

internal interface IRequestSet
{
}
