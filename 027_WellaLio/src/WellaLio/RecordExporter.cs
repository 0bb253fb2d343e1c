/*
 * Reads every record from the storage enumerator and passes it to a RecordDispatcher writing into
 * the target directory, pairing registration responses with the requests that produced them.
 * Receipt requests are buffered in groups keyed by OriginUUID until a response arrives whose
 * Request.UUID equals the Header.UUID of one of them; the whole group is then dispatched together
 * with that response. Location requests are dispatched at once but also kept, so a later response
 * can be matched and its origin group dropped. Receipt groups still buffered when enumeration ends
 * are dispatched with a null response.
 */
using WellaLio.Core.Services;
using WellaLio.Core.Data.Records;
namespace WellaLio;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DeviceDiscovery;
using Microsoft.Extensions.Logging;
using VatRates;

/// <summary>
/// <para lang="cs">Třída pro export záznamů</para>
/// <para lang="en">Records exporter</para>
/// </summary>
public sealed class RecordExporter
{
    /// <summary>
    /// <para lang="cs">Získá všechny záznamy a uloží je do cílové složky</para>
    /// <para lang="en">Retrieves all records and stores them in the target folder</para>
    /// </summary>
    /// <param name="targetDirectory">
    /// <para lang="cs">Cílová složka exportu</para>
    /// <para lang="en">Target export folder</para>
    /// </param>
    /// <param name="enumerator">
    /// <para lang="cs">Výčet záznamů</para>
    /// <para lang="en">Records enumeration</para>
    /// </param>
    /// <param name="logger">
    /// <para lang="cs">Logování</para>
    /// <para lang="en">Record logger</para>
    /// </param>
    /// <param name="cancellationToken">
    /// <para lang="cs">Token pro zrušení operace</para>
    /// <para lang="en">Cancellation token</para>
    /// </param>
    public static async Task ExportRecordsAsync(
        DirectoryInfo targetDirectory,
        IStorageEnumerator enumerator,
        ILogger logger,
        CancellationToken cancellationToken)
    {
        if (targetDirectory is null)
        {
            throw new ArgumentNullException(nameof(targetDirectory));
        }

        // The target must be missing or empty; a directory holding any file or subdirectory stops
        // the export before any record is read.
        if (Directory.Exists(path: targetDirectory.FullName) &&
            targetDirectory.GetFileSystemInfos().Any())
        {
            throw new InvalidOperationException(
                message: "Directory already exists and it's not empty. " +
                         $"Target directory '{targetDirectory.FullName}'.");
        }

        if (enumerator is null)
        {
            throw new ArgumentNullException(nameof(enumerator));
        }

        if (logger is null)
        {
            throw new ArgumentNullException(nameof(logger));
        }


        RecordDispatcher fg = new(targetDirectory);
        // Each list collects every receipt request sharing one OriginUUID, so all of them can be
        // written out together with a single response.
        Dictionary<Guid, List<ReceiptRegistrationRequestRecord>> receiptRequest = new();
        List<LocationRegistrationRequestRecord> locationRequest = new();

        // Rewinds the enumerator so the export always reads from its first record.
        enumerator.Reset();
        while (await enumerator.MoveNextAsync(cancellationToken: cancellationToken)
                                  .ConfigureAwait(continueOnCapturedContext: false))
        {
            Record? record = enumerator.Current;

            // A null Current ends the loop early, just as MoveNextAsync returning false would.
            if (record is null)
            {
                break;
            }

            // Cancellation is checked per record, in addition to the token passed to
            // MoveNextAsync.
            cancellationToken.ThrowIfCancellationRequested();

            try
            {
                if (record is ReceiptRegistrationRequestRecord receiptReqRec)
                {
                    Guid key = receiptReqRec.Request.Header.OriginUUID;

                    if (!receiptRequest.ContainsKey(key: key))
                    {
                        receiptRequest.Add(
                            key: key,
                            value: new List<ReceiptRegistrationRequestRecord>());
                    }

                    receiptRequest[key: key].Add(item: receiptReqRec);
                }

                else if (record is ReceiptRegistrationResponseRecord receiptResRec)
                {
                    Guid requestUuid = receiptResRec.Request.UUID;

                    // The response carries the request's own UUID, not its origin, so every
                    // buffered group is scanned to find the group it belongs to.
                    ReceiptRegistrationRequestRecord? request =
                        receiptRequest.SelectMany(selector: s => s.Value)
                                      .FirstOrDefault(predicate: s => s.Request.Header.UUID == requestUuid);

                    if (request is null)
                    {
                        // Caught below and logged; the response is skipped and its requests stay
                        // buffered, so they are later written out with no response.
                        throw new InvalidOperationException(
                            message: "Corresponding request for response was not found. " +
                                     $"Response UUID {requestUuid}. " +
                                      "There may be more records to be read from the log");
                    }

                    Guid guid = request.Request.Header.OriginUUID;
                    // Requests are ordered by SendingCount, e.g. counts 2, 1, 3 are passed as 1,
                    // 2, 3; removing the group keeps it out of the final flush.
                    ReceiptRegistrationRequestRecord[] requests = receiptRequest[key: guid].OrderBy(keySelector: k => k.Request.Header.SendingCount).ToArray();
                    receiptRequest.Remove(key: guid);

                    ReceiptRegistrationRequestResponseRecord reqResRec = new(Requests: requests, Response: receiptResRec);
                    fg.HandleReceipt(reqResRec);
                }

                else if (record is LocationRegistrationRequestRecord locationReqRec)
                {
                    // Unlike receipts, location requests are dispatched on arrival; the list only
                    // serves to match responses.
                    fg.Handle(locationReqRec);
                    locationRequest.Add(item: locationReqRec);
                }

                else if (record is LocationRegistrationResponseRecord locationResRec)
                {
                    Guid requestUUID = locationResRec.Request.UUID;

                    LocationRegistrationRequestRecord? matchingReqRec = locationRequest.FirstOrDefault(predicate: f => f.Request.Header.UUID == requestUUID);

                    if (matchingReqRec is null)
                    {
                        throw new InvalidOperationException(
                            message: "Corresponding request for response was not found. " +
                                     $"Response UUID {requestUUID}. " +
                                      "There may be more records to be read from the log");
                    }

                    Guid uuid = matchingReqRec.Request.Header.OriginUUID;
                    // Drops every buffered location request with the matched request's OriginUUID,
                    // not only the matched one.
                    _ = locationRequest.RemoveAll(match: m => m.Request.Header.OriginUUID == uuid);
                    fg.Handle(locationResRec);
                }

                else if (record is PrintRecord printRec)
                {
                    fg.Handle(printRec);
                }

                else if (record is ExternalCommunicationRecord externalRec)
                {
                    fg.Handle(externalRec);
                }

                else
                {
                    // Unknown record types are skipped with a warning instead of stopping the
                    // export.
                    logger.LogWarning(message:
                        "Not implemented record type: '{RecType}'",
                        record.GetType().FullName);
                }
            }
            catch (InvalidOperationException ioe)
            {
                // Only InvalidOperationException is caught; any other exception leaves the loop
                // and ends the export.
                logger.LogError(exception: ioe, message: "An error occurred during conversion operation");
            }
        }

        // Groups left here never got a response; their requests are passed in the order they were
        // read, without sorting by SendingCount.
        foreach (KeyValuePair<Guid, List<ReceiptRegistrationRequestRecord>> rr in receiptRequest)
        {
            ReceiptRegistrationRequestRecord[] recs = rr.Value.ToArray();
            ReceiptRegistrationRequestResponseRecord record = new(Requests: recs, Response: null);
            fg.HandleReceipt(record);
        }
    }
}
