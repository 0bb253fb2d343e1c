/*
 * Declares a disposable context that raises Disposing and accepts transitions to a State.
 */
using System;

namespace CyroRex.WebSockets
{
    internal interface IStateContext<TValue> : IDisposable
    {
        event EventHandler? Disposing;

        void TransitionTo(State<TValue> to);
    }
}
