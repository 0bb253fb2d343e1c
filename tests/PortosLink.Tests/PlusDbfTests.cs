using CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.DBF;
using Xunit;

namespace CyroRex.Portos.Link.Tests
{
    public class PlusDbfTests
    {
        [Fact]
        public void A_supplier_read_from_a_dbf_row_is_written_back_with_its_account_lines_in_place()
        {
            // The supplier goes from a DBF row to a company and back, so both bank account lines
            // must survive that round trip unchanged and in their order.
            var company = new SupplierDbfRow { Name = "Dodávateľ", BankAccountLine1 = "2612345678/1100", BankAccountLine2 = "Tatra banka" }.AsCompany();

            var row = SupplierDbfRow.FromCompany(company);

            Assert.Equal(("2612345678/1100", "Tatra banka"), (row.BankAccountLine1, row.BankAccountLine2));
        }
    }
}
