/*
 * Strict counterparts to IndexTableEntry's nullable columns. Each getter returns the value when it
 * is present and otherwise throws InvalidOperationException with a message naming the missing
 * property. Use them where a row must carry that value. GetDate builds on GetDateOrDefault, so its
 * result is the Bratislava-offset instant.
 */
using WellaLio.Core.Data;
using System;

namespace WellaLio.StorageManagement.Migrations.Services.V1
{
    internal static class IndexTableEntryExtensions
    {
        internal static DateTimeOffset GetDate(this IndexTableEntry self)
        {
            var date = self.GetDateOrDefault();
            if (!date.HasValue)
            {
                throw new InvalidOperationException($"Záznam neobsahuje hodnotu pre '{nameof(IndexTableEntry.Date)}'.");
            }
            return date.Value;
        }

        internal static uint GetReceiptNumber(this IndexTableEntry self)
        {
            if (!self.ReceiptNumber.HasValue)
            {
                throw new InvalidOperationException($"Záznam neobsahuje hodnotu pre '{nameof(IndexTableEntry.ReceiptNumber)}'.");
            }
            // Only the presence check is strict here; GetReceiptNumberOrDefault returns the same
            // value wrapped as a ReceiptNumber.
            return self.ReceiptNumber.Value;
        }

        internal static uint GetSendingCount(this IndexTableEntry self)
        {
            if (!self.SendingCount.HasValue)
            {
                throw new InvalidOperationException($"Záznam neobsahuje hodnotu pre '{nameof(IndexTableEntry.SendingCount)}'.");
            }
            return self.SendingCount.Value;
        }
    }
}
