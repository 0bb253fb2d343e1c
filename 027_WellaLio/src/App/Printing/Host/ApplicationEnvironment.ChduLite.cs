/*
 * Connects a ChduLite printer to a record repository. The constructor opens a resilient serial
 * transport using the configured baud rate and response timeout. It wraps that transport in one
 * DeviceClient, which the storage, readiness and status providers share, and passes them all to an
 * IndexTableRepository. That repository is exposed through Repository, and ReleaseResources
 * disposes it before the storage and the client it depends on.
 */
using System;
using App.Device;
using App.Printing.Storage;
using App.Transport;
using App.ValidationRules;
using BlockStorage;
using CashRegisterCache;
using CollectionExtensions;
using Microsoft.Extensions.Logging;
using WellaLio.Core.Services;
using Protocol;
using Storage;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace App.Printing.Host;

/// <summary>
/// Application environment for ChduLite.
/// </summary>
internal sealed class PrinterRepositoryHost : ForwardingRepository
{
  private readonly DeviceClient chduConnectionManager;
  private readonly ChduLiteStorage chduConnection;
  private readonly IRecordRepository chduRecordRepository;
  private bool isDisposed;

  public PrinterRepositoryHost(
    ChduLiteSerialConfig settings,
    ClockSource clockSource,
    IDateTimeProvider dateTime,
    ILoggerFactory loggerFactory)
  {
    if (settings is null)
      throw new ArgumentNullException(nameof(settings));

    if (loggerFactory is null)
      throw new ArgumentNullException(nameof(loggerFactory));

    // One timeout value serves as both the write and the read timeout of the serial port, so a
    // slow reply and a slow write fail after the same delay.
    var responseTimeout = settings.ChduResponseTimeout;

    #region Chdu

    var serialPort = ResilientSerialTransport.Create(settings.SerialPortDeviceSelector,
      new SerialPortSettings()
      {
        BaudRate = settings.ChduPrinterBaudRate,
        WriteTimeout = responseTimeout,
        ReadTimeout = responseTimeout
      },
      loggerFactory
    );

    // Storage, readiness and status requests all go through this single client, so all three use
    // the same serial port.
    chduConnectionManager = new DeviceClient(serialPort, true, loggerFactory);

    chduConnection = new ChduLiteStorage(chduConnectionManager, loggerFactory);

    var printWriterHandler = new PrinterReadinessProvider(chduConnectionManager);
    var statusRequest = new PrinterStatusProvider(chduConnectionManager);

    chduRecordRepository = new IndexTableRepository(
      settings.IndexTablePath,
      chduConnection,
      printWriterHandler,
      statusRequest,
      clockSource,
      dateTime,
      loggerFactory);

    #endregion
  }

  protected override IRecordRepository Repository => chduRecordRepository;

  protected override void ReleaseResources(bool isDisposing)
  {
    // This guard makes repeated disposal a no-op, so the connection objects are never disposed
    // twice.
    if (isDisposed)
      return;

    if (isDisposing)
    {
      // Disposal runs in reverse order of construction: first the repository, then the storage and
      // client beneath it, so no object outlives what it uses.
      Repository.Dispose();

      chduConnection.Dispose();
      chduConnectionManager.Dispose();
    }

    isDisposed = true;
  }
}
