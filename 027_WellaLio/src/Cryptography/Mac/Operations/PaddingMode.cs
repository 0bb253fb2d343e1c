namespace Cryptography.Mac.Operations;

internal enum PaddingMode
{
    Enabled,
    Forever,
    None,
}
