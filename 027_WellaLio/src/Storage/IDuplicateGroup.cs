namespace Storage;

internal interface IDuplicateGroup
{
}
