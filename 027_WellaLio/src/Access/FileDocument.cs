namespace Access;

internal readonly struct FileDocument
{
}
