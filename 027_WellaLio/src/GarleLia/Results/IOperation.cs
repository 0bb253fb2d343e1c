namespace GarleLia.Results;

internal interface IOperation<T>
{
}
