/*
 * Holds the current state of a state machine and replaces it under a lock, calling hooks on both
 * states and raising events around the swap. Each state receives this context before it becomes
 * current. The outgoing state is disposed once the incoming one has been notified. Disposing the
 * context raises Disposing and then disposes whatever state is current.
 */
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace CyroRex.WebSockets;

internal class StateContext<TState, TValue> : IStateContext<TValue> where TState : State<TValue>
{
    private bool _disposed;
    private TState _state;

    public event EventHandler? Disposing;

    public event Action<StateTransition<TState, TValue>>? StateChanging;

    public event Action<StateTransition<TState, TValue>>? StateChanged;

    public StateContext(TState state) : this(state, NullLogger<StateContext<TState, TValue>>.Instance)
    {
    }

    public StateContext(TState state, ILogger logger)
    {
        Guard.IsNotNull(state);
        Guard.IsNotNull(logger);

        SyncRoot = new();
        _state = state;
        Logger = logger;

        state.SetContext(this);
    }

    protected ILogger Logger { get; }

    public TState State
    {
        get
        {
            lock (SyncRoot)
            {
                return _state;
            }
        }
    }

    private object SyncRoot { get; }

    public void TransitionTo(TState to)
    {
        Guard.IsNotNull(to);

        lock (SyncRoot)
        {
            var from = _state;

            // A transition to an equal state is ignored, so no hooks, events or disposal happen.
            if ((ReferenceEquals(from, to) || from.Equals(to)))
            {
                Logger.LogDebug("Skipping transition to the equal state");
                return;
            }

            var transition = new StateTransition<TState, TValue>(from, to);

            // The order is: set the context on the new state, run the outgoing hook, raise
            // StateChanging, swap, run the incoming hook and dispose the old state, then raise
            // StateChanged. Handlers run inside the lock, so State readers on other threads wait
            // until they all finish.
            to.SetContext(this);

            OnTransitioning(transition);

            StateChanging?.Invoke(transition);

            _state = to;

            OnTransitioned(transition);

            StateChanged?.Invoke(transition);
        }
    }

    private void OnTransitioning(StateTransition<TState, TValue> transition)
    {
        transition.From.OnTransitioning(transition.To);
    }

    private void OnTransitioned(StateTransition<TState, TValue> transition)
    {
        transition.To.OnTransitioned(transition.From);
        transition.From.Dispose();
    }

    void IStateContext<TValue>.TransitionTo(State<TValue> to)
    {
        // Throws InvalidCastException if the state is not a TState.
        TransitionTo((TState)to);
    }

    public void Dispose()
    {
        Dispose(disposing: true);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (_disposed)
            return;

        if (disposing)
        {
            Disposing?.Invoke(this, EventArgs.Empty);

            lock (SyncRoot)
            {
                _state.Dispose();
            }
        }

        _disposed = true;
    }
}
