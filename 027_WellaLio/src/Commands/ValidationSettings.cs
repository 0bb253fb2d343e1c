namespace Commands;

internal sealed class ValidationSettings<T>
{
}
