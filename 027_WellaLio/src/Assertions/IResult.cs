namespace Assertions;

internal interface IResult<T>
{
}
