/*
 * Specializes IndexTableLoader for physical printer storage. It reports itself as not virtual with
 * storage model ChduSk, hands the default JSON serializer to the base constructor, and accepts
 * only one specific product.
 */
#nullable enable

using System;
using WellaLio.Core.Services;

namespace App.Printing.Storage;

internal sealed class PrinterStorageRepository : global::CashRegister.IndexTableLoader
{
	public override bool IsVirtual => false;

	public override global::WellaLio.StorageModel StorageModel => global::WellaLio.StorageModel.ChduSk;

	internal PrinterStorageRepository(string indexTablePath, global::App.Printing.Storage.StorageDevice storageDevice, global::BlockStorage.PrinterInfoReader printerInfoReader, global::BlockStorage.PrinterStatusReader printerStatusReader, global::App.Device.ClockSource clockSource, IDateTimeProvider dateTimeProvider, global::Microsoft.Extensions.Logging.ILoggerFactory loggerFactory)
		: base(indexTablePath, storageDevice, global::GarleLia.Results.DefaultJsonSerializer.Instance, printerInfoReader, printerStatusReader, clockSource, dateTimeProvider, loggerFactory)
	{
	}

	/// <summary>
	/// A product is accepted only when both its Name and its Version equal fixed strings. A null id
	/// throws rather than returning false.
	/// </summary>
	protected override bool CanHandleProduct(global::WellaLio.Core.Data.ProductId productId)
	{
		if (productId is null)
		{
			throw new global::System.ArgumentNullException(global::ExpressionNames.Strings.GetTableString2676());
		}
		return productId.Name == global::ExpressionNames.Strings.GetTableString2677() && productId.Version == global::ExpressionNames.Strings.GetTableString2678();
	}
}
