/*
 * Writes one receipt's raw request texts, followed by its raw response text, into a single text
 * file in this store's directory. SaveReceipt sorts the requests by sending count and opens the
 * file that GetReceiptFile names from the receipt date and number. It then writes each text
 * through the UTF-8 stream extension with no separator, so the file holds the texts joined end to
 * end.
 */
#nullable enable
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using VatRates;
using WellaLio;
using WellaLio.Core.Data;

namespace DeviceDiscovery
{
    internal abstract class ReceiptStore : StorageDirectory
    {
        public ReceiptStore(System.IO.DirectoryInfo directory)
            : base(directory)
        {
        }

        public void SaveReceipt(ReceiptRegistrationRequestResponseRecord receipt)
        {
            if (receipt == null)
            {
                throw new System.ArgumentNullException(nameof(receipt));
            }
            // OrderBy is stable, so requests with equal sending counts keep their original order
            // in the file.
            IOrderedEnumerable<ReceiptRegistrationRequestRecord> requests = System.Linq.Enumerable.OrderBy(receipt.Requests, (ReceiptRegistrationRequestRecord r) => r.Request.Header.SendingCount);
            // FileMode.Create truncates any existing file, so saving the same date and number
            // again replaces the earlier contents instead of adding to them.
            using (System.IO.FileStream stream = this.GetReceiptFile(receipt.ReceiptDate, receipt.ReceiptNumber).Open(System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                foreach (ReceiptRegistrationRequestRecord request in requests)
                {
                    stream.WriteText(request.RawRequest);
                }
                ReceiptRegistrationResponseRecord response = receipt.Response;
                // A receipt with no response still gets a file that holds only its requests.
                if (response != null)
                {
                    stream.WriteText(response.RawResponse);
                }
            }
        }

        private System.IO.FileInfo GetReceiptFile(System.DateTimeOffset date, ReceiptNumber number)
        {
            // The date part uses the offset's own clock date with no UTC conversion, and the
            // number is formatted with the invariant culture before ".txt" is added.
            string fileName = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:yyyy_MM_dd}_{1}.txt", date, number);
            return new System.IO.FileInfo(System.IO.Path.Combine(this.FullName, fileName));
        }
    }
}
