/*
 * Aliases for resolver strategies: Throw is 0 and Default is 1.
 */
namespace WellaLio.Storage.Indexing.Domain
{
    enum ValidationIssueResolverStrategyAlias
    {
        Throw,
        Default
    }
}
