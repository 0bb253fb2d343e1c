/*
 * Stores a ShiftReportEntry as a cash-register-coded index row, with date, address, block count
 * and code set by the base constructors; ToIdentityEntry builds a new ShiftReportEntry from the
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
    internal sealed class Identity : CashRegisterDatedMemoryEntryEntity
    {
        public Identity()
        {
        }

        public Identity(ShiftReportEntry entry) : base(entry)
        {
        }

        public ShiftReportEntry ToIdentityEntry()
        {
            return new ShiftReportEntry()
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
