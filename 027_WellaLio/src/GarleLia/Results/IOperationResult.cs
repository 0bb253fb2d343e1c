namespace GarleLia.Results;

internal interface IOperationResult
{
}
