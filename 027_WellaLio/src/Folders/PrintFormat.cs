namespace Folders;

internal abstract record PrintFormat
{
}
