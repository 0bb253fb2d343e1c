namespace Folders;

internal sealed class SubmitHandler<T1, T2>
{
}
