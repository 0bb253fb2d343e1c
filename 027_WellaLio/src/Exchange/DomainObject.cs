namespace Exchange;

internal abstract class DomainObject
{
}
