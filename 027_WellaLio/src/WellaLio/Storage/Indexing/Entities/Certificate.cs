/*
 * Stores a DailyReportEntry as a cash-register-coded index row, with date, address, block count
 * and code set by the base constructors; ToCertificateEntry builds a new DailyReportEntry from the
 * row's id and those same fields.
 */
#nullable enable
using Storage;
using CashRegister;
using App.Printing.Storage;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WellaLio.Storage.Indexing.Entities
{
    internal sealed class Certificate : CashRegisterDatedMemoryEntryEntity
    {
        public Certificate()
        {
        }

        public Certificate(DailyReportEntry entry) : base(entry)
        {
        }

        public DailyReportEntry ToCertificateEntry()
        {
            return new DailyReportEntry()
            {
                Id = Id,
                Address = Address,
                BlocksCount = BlocksCount,
                Date = Date,
                CashRegisterCode = CashRegisterCode
            };
        }
    }
}
