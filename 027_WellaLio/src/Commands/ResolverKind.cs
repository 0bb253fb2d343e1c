namespace Commands;

internal enum ResolverKind
{
    Context,
    Default,
    Entry,
    IgnoreLocal,
    Permissive,
    RejectInvalidEntries,
    RejectInvalidStream,
    Strict,
    UseLocal,
}
