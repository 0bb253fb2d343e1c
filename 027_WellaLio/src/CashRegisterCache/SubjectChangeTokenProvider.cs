namespace CashRegisterCache;

internal sealed class SubjectChangeTokenProvider
{
}
