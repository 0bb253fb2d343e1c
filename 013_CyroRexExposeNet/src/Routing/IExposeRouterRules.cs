using CyroRex.Expose.Net.Routing.Rules;

namespace CyroRex.Expose.Net.Routing;

/// <summary>
/// Ordered list of router rules, also reachable by rule name.
/// </summary>
public interface IExposeRouterRules : IList<IExposeRouterRule>
{
    IExposeRouterRule this[string name] { get; }

    bool TryAdd(IExposeRouterRule rule);

    bool TryInsert(int index, IExposeRouterRule rule);

    IExposeRouterRule? FindByName(string name);
}
