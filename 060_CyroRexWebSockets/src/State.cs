/*
 * Base for states that each carry one fixed value and move to another state only through an
 * attached context. A state must be given a context with SetContext before TransitionTo is used,
 * and disposal is tracked once per instance.
 */
namespace CyroRex.WebSockets;

internal abstract class State<TValue> : IDisposable
{
	private bool _disposed;

	protected State(TValue value)
	{
		Value = value;
	}

	public TValue Value { get; private set; }

	protected IStateContext<TValue>? Context { get; set; }

	public virtual void SetContext(IStateContext<TValue> context)
	{
		Context = context ?? throw new ArgumentNullException(nameof(context));
	}

	protected void TransitionTo(State<TValue> state)
	{
		// Fails with InvalidOperationException rather than a null reference when SetContext was
		// never called.
		var context = Context ?? throw new InvalidOperationException("Context is not set.");
		context.TransitionTo(state);
	}

	public virtual void OnTransitioning(State<TValue> to) { }

	public virtual void OnTransitioned(State<TValue> from) { }

	protected InvalidOperationException ToTransitionNotAllowed(TValue newState)
	{
		return ToTransitionNotAllowed(newState, Value);
	}

	protected virtual InvalidOperationException ToTransitionNotAllowed(TValue newState, TValue oldState)
	{
		throw new InvalidOperationException($"Transition from {oldState} to {newState} is not allowed.");
	}

	public void Dispose()
	{
		Dispose(true);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (_disposed)
		{
			return;
		}

		_disposed = true;
	}
}
