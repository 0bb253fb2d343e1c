namespace Protocol;

internal enum BlockProfile
{
    /// <summary>
    /// Extended is 0, so a default BlockProfile is Extended.
    /// </summary>
    Extended,
    Print,
    Standard,
    Storage,
    Structured,
}
