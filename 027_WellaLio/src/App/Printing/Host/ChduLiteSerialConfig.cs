#nullable enable
using System;
using App.Transport;
using CollectionExtensions;
using LicenseVerification;
using Messages;

namespace App.Printing.Host;

/// <summary>
/// The serial connection of a CHDU Lite: the index table path, the device found by the CHDU Lite
/// USB vendor and product id (and the port name, when one is set), the response timeout and the
/// baud rate. Immutable once built.
/// </summary>
internal sealed class ChduLiteSerialConfig
{
	public ChduLiteSerialConfig(string indexTablePath, string? chduSerialPortName, TimeSpan chduResponseTimeout, int chduPrinterBaudRate)
	{
		if (string.IsNullOrWhiteSpace(indexTablePath))
			throw new ArgumentException(Strings.Or(), Strings.OS());

		if (chduPrinterBaudRate == 0)
			throw new ArgumentOutOfRangeException(Strings.Os(), Strings.OT());

		IndexTablePath = indexTablePath;
		SerialPortDeviceSelector = new SerialPortFilter(chduSerialPortName, ProductInfo.VendorId, ProductInfo.ProductId);
		ChduResponseTimeout = chduResponseTimeout;
		ChduPrinterBaudRate = chduPrinterBaudRate;
	}

	public string IndexTablePath { get; }

	public DeviceSelector SerialPortDeviceSelector { get; }

	public TimeSpan ChduResponseTimeout { get; }

	public int ChduPrinterBaudRate { get; }
}
