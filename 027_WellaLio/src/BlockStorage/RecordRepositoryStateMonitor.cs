/*
 * Subscribes to a ConnectionEventSource on construction and translates its events. Each state
 * change is logged and mapped to a record-repository connection state, then raised again only when
 * that mapped state differs from the stored one. Each error is logged, kept in LastError and
 * forwarded unchanged. Dispose removes both handlers, after which State and LastError stop
 * updating.
 */
using System;
using System.IO;
using App.Transport;
using CollectionExtensions;
using Microsoft.Extensions.Logging;
using WellaLio;
using Utilities;
using WellaLio.Core.Data;

namespace BlockStorage;

/// <summary>
/// Tracks the connection state of the record repository and forwards its errors.
/// </summary>
internal class RecordRepositoryStateMonitor : IConnectionMonitor, IDisposable
{
  private readonly ConnectionEventSource connectionEventSource;
  private readonly ILogger<RecordRepositoryStateMonitor> logger;

  public RecordRepositoryStateMonitor(
    ConnectionEventSource connectionEventSource,
    ILogger<RecordRepositoryStateMonitor> logger)
  {
    this.connectionEventSource = connectionEventSource ?? throw new ArgumentNullException(nameof(connectionEventSource));
    this.logger = logger ?? throw new ArgumentNullException(nameof(logger));

    // Because subscription happens here, events can arrive before callers attach to StateChanged
    // or Error; such events still update State and LastError.
    this.connectionEventSource.StateChanged += OnStateChanged;
    this.connectionEventSource.Error += OnError;
  }

  /// <summary>
  /// Gets the current connection state.
  /// </summary>
  public RecordRepositoryConnectionState State { get; private set; }

  /// <summary>
  /// Gets the last error reported by the connection.
  /// </summary>
  public Exception? LastError { get; private set; }

  public event EventHandler<ErrorEventArgs>? Error;

  public event EventHandler<RecordRepositoryConnectionStateChange>? StateChanged;

  private void OnStateChanged(object? sender, StateChange e)
  {
    logger.LogDebug("Connection state changed from {OldState} to {NewState}.", e.OldState, e.NewState);

    var newState = ConnectionStatusExtensions.ToRecordConnectionState(e.NewState);
    // Mapped states are compared, so a raw change whose mapped new state equals the current State
    // raises nothing.
    if (State != newState)
    {
      State = newState;

      // The event's old state comes from the source's old value, not from State, so it can differ
      // from State, for example on the first change while State still holds its default.
      var oldState = ConnectionStatusExtensions.ToRecordConnectionState(e.OldState);
      var stateChange = new RecordRepositoryConnectionStateChange(newState, oldState);

      StateChanged?.Invoke(this, stateChange);
    }
  }

  private void OnError(object? sender, ErrorEventArgs e)
  {
    var exception = e.GetException();

    logger.LogDebug("Connection error: {Error}", exception);

    LastError = exception;

    Error?.Invoke(this, e);
  }

  /// <inheritdoc/>
  public void Dispose()
  {
    logger.LogDebug("Disposing connection state monitor.");

    // This stops the source from calling the monitor; the monitor's own subscribers are left
    // attached.
    connectionEventSource.StateChanged -= OnStateChanged;
    connectionEventSource.Error -= OnError;
  }
}
