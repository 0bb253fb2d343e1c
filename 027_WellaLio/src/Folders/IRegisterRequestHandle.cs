namespace Folders;

internal interface IRegisterRequestHandle
{
}
