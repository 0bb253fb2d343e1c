/*
 * License figures for the license entry; the remaining days and the expiration date can each be
 * null when unknown.
 */
using System;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models
{
    public sealed class LicenseHealthReportEntryData
    {
        public LicenseHealthReportEntryData(int? remainingDays, DateTime? expirationDate)
        {
            RemainingDays = remainingDays;
            ExpirationDate = expirationDate;
        }

        public int? RemainingDays { get; }
        public DateTime? ExpirationDate { get; }
    }
}
