/*
 * Ties the index-table loader to ChduLite storage with the default JSON serializer and reports a
 * non-virtual ChduLite storage model. It accepts only products whose name equals one table string
 * and whose version is in the supported list.
 */
using System;
using System.Linq;
using App.Device;
using BlockStorage;
using CashRegister;
using CollectionExtensions;
using GarleLia.Results;
using Microsoft.Extensions.Logging;
using WellaLio;
using WellaLio.Core;
using WellaLio.Core.Services;
using WellaLio.Core.Data;

namespace App.Printing.Storage;

internal sealed class IndexTableRepository : IndexTableLoader
{
  internal IndexTableRepository(
    string indexTablePath,
    ChduLiteStorage chduConnection,
    PrinterReadinessProvider printWriterHandler,
    PrinterStatusProvider statusRequest,
    ClockSource clockSource,
    IDateTimeProvider dateTimeProvider,
    ILoggerFactory loggerFactory)
    : base(indexTablePath, chduConnection, DefaultJsonSerializer.Instance, printWriterHandler, statusRequest,
      clockSource, dateTimeProvider, loggerFactory)
  {
  }

  public override bool IsVirtual => false;

  public override StorageModel StorageModel => StorageModel.ChduLite;

  protected override bool CanHandleProduct(ProductId id)
  {
    // A null id throws rather than returning false.
    if (id is null)
      throw new ArgumentNullException(nameof(id));

    if (id.Name != Messages.Strings.GetTableString2628())
      return false;

    // For example, a product whose name matches but whose version is missing from
    // ProductInfo.SupportedVersions is rejected here.
    var majorVersion = id.Version;
    if (!ProductInfo.SupportedVersions.Contains(majorVersion))
      return false;

    return true;
  }
}
