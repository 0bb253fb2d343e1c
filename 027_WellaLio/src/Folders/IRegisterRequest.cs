namespace Folders;

internal interface IRegisterRequest<T>
{
}
