/*
 * Turns transport connection events into repository connection events. The constructor subscribes
 * to the source's StateChanged and Error events. OnStateChanged maps the transport states, stores
 * the new one, and raises StateChanged only when the mapped state differs from the stored one.
 * OnError records the exception in LastError and passes it on. Subscribers are kept in two
 * delegate fields that are updated without locks, and Dispose detaches from the source but leaves
 * those subscribers in place.
 */
#nullable enable

using WellaLio;
using System;
using System.IO;
using System.Threading;

namespace BlockStorage;

internal class ConnectionStateMonitor : global::Utilities.IConnectionMonitor, global::System.IDisposable
{
	/// <summary>
	/// An explicit interface event whose subscriptions are stored in errorHandlers through the
	/// lock-free add and remove methods.
	/// </summary>
	event global::System.EventHandler<global::System.IO.ErrorEventArgs> global::WellaLio.Core.Services.IRecordRepositoryConnection.Error
	{
		add => AddErrorHandler(value);
		remove => RemoveErrorHandler(value);
	}

	/// <summary>
	/// The AddErrorHandler and RemoveErrorHandler overloads chosen here take the state-change
	/// handler type, so these subscribers are stored in stateChangedHandlers, not in errorHandlers.
	/// </summary>
	event global::System.EventHandler<global::WellaLio.RecordRepositoryConnectionStateChange> global::WellaLio.Core.Services.IRecordRepositoryConnection.StateChanged
	{
		add => AddErrorHandler(value);
		remove => RemoveErrorHandler(value);
	}

	private readonly global::App.Transport.ConnectionEventSource source;

	private readonly global::Microsoft.Extensions.Logging.ILogger<ConnectionStateMonitor> logger;

	/// <summary>
	/// Holds the enum's default value until the first differing state arrives, and OnStateChanged
	/// compares each new mapped state against it.
	/// </summary>
	private global::WellaLio.Core.Data.RecordRepositoryConnectionState state;

	/// <summary>
	/// Stays null until the source reports an error, and afterwards holds the most recent
	/// exception.
	/// </summary>
	private global::System.Exception? lastError;

	private global::System.EventHandler<global::System.IO.ErrorEventArgs>? errorHandlers;

	private global::System.EventHandler<global::WellaLio.RecordRepositoryConnectionStateChange>? stateChangedHandlers;

	public global::WellaLio.Core.Data.RecordRepositoryConnectionState State
	{
		get
		{
			return state;
		}
		private set
		{
			state = value;
		}
	}

	public global::System.Exception? LastError
	{
		get
		{
			return lastError;
		}
		private set
		{
			lastError = value;
		}
	}

	public ConnectionStateMonitor(global::App.Transport.ConnectionEventSource source, global::Microsoft.Extensions.Logging.ILogger<ConnectionStateMonitor> logger)
	{
		this.source = source ?? throw new global::System.ArgumentNullException(global::ExpressionNames.Strings.Vj());
		this.logger = logger ?? throw new global::System.ArgumentNullException(global::ExpressionNames.Strings.Dc());
		// Dispose removes these same two handlers. Delegates built from the same method and target
		// compare equal, so the removal matches what was added here.
		this.source.StateChanged += new global::System.EventHandler<global::App.Transport.StateChange>(OnStateChanged);
		this.source.Error += new global::System.EventHandler<global::System.IO.ErrorEventArgs>(OnError);
	}

	/// <summary>
	/// A compare-and-swap loop. It combines the handler into a snapshot of the list and publishes
	/// the result only if the field still holds that snapshot. Example: threads adding A and B to
	/// an empty list at once each read null, and one swap wins. The losing thread then rereads the
	/// list as A and publishes A plus B.
	/// </summary>
	public void AddErrorHandler(global::System.EventHandler<global::System.IO.ErrorEventArgs> handler)
	{
		while (true)
		{
			global::System.EventHandler<global::System.IO.ErrorEventArgs>? eventHandler = errorHandlers;
			global::System.EventHandler<global::System.IO.ErrorEventArgs>? eventHandler2 = eventHandler;
			global::System.EventHandler<global::System.IO.ErrorEventArgs>? value = (global::System.EventHandler<global::System.IO.ErrorEventArgs>?)global::System.Delegate.Combine(eventHandler2, handler);
			eventHandler = global::System.Threading.Interlocked.CompareExchange(ref errorHandlers, value, eventHandler2);
			if (eventHandler == eventHandler2)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Uses the same retry loop with Delegate.Remove. Removing a handler that is not in the list
	/// leaves the list unchanged, and removing the last one sets the field to null.
	/// </summary>
	public void RemoveErrorHandler(global::System.EventHandler<global::System.IO.ErrorEventArgs> handler)
	{
		while (true)
		{
			global::System.EventHandler<global::System.IO.ErrorEventArgs>? eventHandler = errorHandlers;
			global::System.EventHandler<global::System.IO.ErrorEventArgs>? eventHandler2 = eventHandler;
			global::System.EventHandler<global::System.IO.ErrorEventArgs>? value = (global::System.EventHandler<global::System.IO.ErrorEventArgs>?)global::System.Delegate.Remove(eventHandler2, handler);
			eventHandler = global::System.Threading.Interlocked.CompareExchange(ref errorHandlers, value, eventHandler2);
			if (eventHandler == eventHandler2)
			{
				break;
			}
		}
	}

	/// <summary>
	/// The same lock-free combine as the error overload, but applied to stateChangedHandlers.
	/// </summary>
	public void AddErrorHandler(global::System.EventHandler<global::WellaLio.RecordRepositoryConnectionStateChange> handler)
	{
		while (true)
		{
			global::System.EventHandler<global::WellaLio.RecordRepositoryConnectionStateChange>? eventHandler = stateChangedHandlers;
			global::System.EventHandler<global::WellaLio.RecordRepositoryConnectionStateChange>? eventHandler2 = eventHandler;
			global::System.EventHandler<global::WellaLio.RecordRepositoryConnectionStateChange>? value = (global::System.EventHandler<global::WellaLio.RecordRepositoryConnectionStateChange>?)global::System.Delegate.Combine(eventHandler2, handler);
			eventHandler = global::System.Threading.Interlocked.CompareExchange(ref stateChangedHandlers, value, eventHandler2);
			if (eventHandler == eventHandler2)
			{
				break;
			}
		}
	}

	public void RemoveErrorHandler(global::System.EventHandler<global::WellaLio.RecordRepositoryConnectionStateChange> handler)
	{
		while (true)
		{
			global::System.EventHandler<global::WellaLio.RecordRepositoryConnectionStateChange>? eventHandler = stateChangedHandlers;
			global::System.EventHandler<global::WellaLio.RecordRepositoryConnectionStateChange>? eventHandler2 = eventHandler;
			global::System.EventHandler<global::WellaLio.RecordRepositoryConnectionStateChange>? value = (global::System.EventHandler<global::WellaLio.RecordRepositoryConnectionStateChange>?)global::System.Delegate.Remove(eventHandler2, handler);
			eventHandler = global::System.Threading.Interlocked.CompareExchange(ref stateChangedHandlers, value, eventHandler2);
			if (eventHandler == eventHandler2)
			{
				break;
			}
		}
	}

	private void OnStateChanged(object? sender, global::App.Transport.StateChange change)
	{
		// Logs the raw transport states before they are mapped, so changes that are later dropped
		// still appear in the debug log.
		global::Microsoft.Extensions.Logging.LoggerExtensions.LogDebug(logger, global::ExpressionNames.Strings.VK(), new object[2] { change.OldState, change.NewState });
		global::WellaLio.Core.Data.RecordRepositoryConnectionState newState = global::CollectionExtensions.RecordRepositoryExtensions.ToConnectionState(change.NewState);
		// If the new transport state maps to the state already stored, no event is raised, so
		// subscribers see each repository-level change only once.
		if (State != newState)
		{
			// State is updated before handlers run, so a handler that reads State sees the new
			// value.
			State = newState;
			// The old state is mapped from the transport's own old state, not taken from the
			// stored State field.
			global::WellaLio.Core.Data.RecordRepositoryConnectionState oldState = global::CollectionExtensions.RecordRepositoryExtensions.ToConnectionState(change.OldState);
			global::WellaLio.RecordRepositoryConnectionStateChange record = new global::WellaLio.RecordRepositoryConnectionStateChange(newState, oldState);
			// The null-conditional call reads the field only once, so a removal on another thread
			// cannot null it between the check and the invoke.
			stateChangedHandlers?.Invoke(this, record);
		}
	}

	private void OnError(object? sender, global::System.IO.ErrorEventArgs e)
	{
		// LastError is set before subscribers are notified, so a handler can read it.
		LastError = e.GetException();
		errorHandlers?.Invoke(this, e);
	}

	public void Dispose()
	{
		source.StateChanged -= new global::System.EventHandler<global::App.Transport.StateChange>(OnStateChanged);
		source.Error -= new global::System.EventHandler<global::System.IO.ErrorEventArgs>(OnError);
	}
}
