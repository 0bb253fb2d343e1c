/*
 * Builds a record repository backed by a printer reached over a serial link, and forwards calls to
 * it through the ForwardingRepository base. The constructor creates one PrinterSession and shares
 * it with the storage device and both printer readers, then passes them all to
 * PrinterStorageRepository. ReleaseResources disposes these pieces in the opposite order from how
 * they were built.
 */
#nullable enable

using WellaLio.Core.Services;
using System;

namespace App.Printing.Repositories;

internal sealed class SerialRecordRepository : global::Storage.ForwardingRepository
{
	private readonly PrinterSession session;

	private readonly global::App.Printing.Storage.StorageDevice storageDevice;

	private readonly global::App.ValidationRules.IRecordRepository repository;

	private bool disposed;

	protected override global::App.ValidationRules.IRecordRepository Repository => repository;

	public SerialRecordRepository(global::CollectionExtensions.ChduSkSerialConfig settings, global::App.Device.ClockSource cryptogramStorage, IDateTimeProvider dateTimeProvider, global::Microsoft.Extensions.Logging.ILoggerFactory loggerFactory)
	{
		if (settings == null)
		{
			throw new global::System.ArgumentNullException(global::ExpressionNames.Strings.Cb());
		}
		// One timeout value serves for both reads and writes on the port. The link speed is fixed
		// at 115200, while the printer's own baud rate comes from settings separately.
		global::System.TimeSpan chduResponseTimeout = settings.ChduResponseTimeout;
		global::System.TimeSpan writeTimeout = chduResponseTimeout;
		global::App.Transport.SerialPortSettings settings2 = new global::App.Transport.SerialPortSettings
		{
			BaudRate = 115200,
			WriteTimeout = writeTimeout,
			ReadTimeout = chduResponseTimeout
		};
		global::ChduLite.Initialization.SerialPortHandle port = global::CashRegisterCache.ResilientSerialTransport.Create(settings.SerialPortDeviceSelector, settings2, loggerFactory);
		// The session is created with ownsTransport set to true and becomes the single channel
		// that every object below talks through.
		session = new PrinterSession(port, ownsTransport: true);
		global::CollectionExtensions.StorageDeviceOptions configuration = new global::CollectionExtensions.StorageDeviceOptions
		{
			// Casts the configured number straight to the BaudRate enum, with no range check here.
			PrinterBaudRate = (BaudRate)settings.ChduPrinterBaudRate
		};
		storageDevice = new global::App.Printing.Storage.StorageDevice(configuration, session, loggerFactory);
		global::BlockStorage.PrinterInfoReader printerManager = new global::BlockStorage.PrinterInfoReader(session);
		global::BlockStorage.PrinterStatusReader firmwareManager = new global::BlockStorage.PrinterStatusReader(session);
		repository = new global::App.Printing.Storage.PrinterStorageRepository(settings.IndexTablePath, storageDevice, printerManager, firmwareManager, cryptogramStorage, dateTimeProvider, loggerFactory);
	}

	protected override void ReleaseResources(bool disposing)
	{
		// The disposed flag makes any second call a no-op, so the base release also runs only
		// once.
		if (!disposed)
		{
			if (disposing)
			{
				// The repository is disposed first, then the device, then the session, because the
				// first two were built on top of the session.
				Repository.Dispose();
				storageDevice.Dispose();
				session.Dispose();
			}
			disposed = true;
			base.ReleaseResources(disposing);
		}
	}
}
