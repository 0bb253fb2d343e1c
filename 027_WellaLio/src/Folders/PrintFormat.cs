namespace Folders;

internal abstract class PrintFormat
{
}
