namespace Protocol;

internal enum BlockProfile
{
    A,
    Extended,
    Print,
    Standard,
    Storage,
    Structured,
}
