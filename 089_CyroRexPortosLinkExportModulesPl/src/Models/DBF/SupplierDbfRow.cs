/*
 * Sets the company type to supplier and creates supplier rows from a Company, using only the
 * shared columns.
 */
using System;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.DBF
{
    internal class SupplierDbfRow : CompanyDbfRow
    {
        protected override CompanyType CompanyType => CompanyType.Supplier;


        public static SupplierDbfRow FromCompany(Company company)
        {
            if (company == null)
                throw new ArgumentNullException(nameof(company));

            var row = new SupplierDbfRow();
            MapFromCompany(row, company);

            return row;
        }
    }
}
