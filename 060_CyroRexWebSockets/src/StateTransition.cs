/*
 * Pairs a source and a target state whose types share one value type.
 */
namespace CyroRex.WebSockets;

internal record StateTransition<TState, TValue>(TState From, TState To) where TState : State<TValue>;
