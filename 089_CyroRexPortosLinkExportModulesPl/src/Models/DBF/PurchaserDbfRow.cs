/*
 * Adds purchaser-only columns to the shared company row. It copies the discount rate and due days
 * onto the Company, and it creates purchaser rows from a Company.
 */
using System;
using CyroRex.DBF.Attributes;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.DBF
{
    internal class PurchaserDbfRow : CompanyDbfRow
    {
        [StringColumn("RC", 11, false)]
        public string PersonalIdentificationNumber
        {
            get;
            set;
        }

        [StringColumn("CUSTNO", 10, false)]
        public string CustomerNumber
        {
            get;
            set;
        }

        [NumericColumn("ZLAVA", 10, 2, false)]
        public decimal? DiscountRate
        {
            get;
            set;
        }

        [IntegerColumn("SPLAT", 3, false)]
        public int? DueDays
        {
            get;
            set;
        }

        protected override CompanyType CompanyType => CompanyType.Purchaser;


        public override Company AsCompany()
        {
            // Builds the shared part first, then sets the two purchaser fields on it.
            var company = base.AsCompany();

            // An empty discount column becomes a zero rate, while an empty due-days column stays
            // null.
            company.DiscountRate = DiscountRate ?? 0;
            company.DueDays = (DueDays == null) ? null : (uint?)DueDays;

            return company;
        }

        /// <summary>
        /// Builds a purchaser row from a Company. PersonalIdentificationNumber and DueDays are not
        /// set, so they stay null.
        /// </summary>
        public static PurchaserDbfRow FromCompany(Company company)
        {
            if (company == null)
                throw new ArgumentNullException(nameof(company));

            var row = new PurchaserDbfRow();
            MapFromCompany(row, company);

            row.CustomerNumber = string.Empty;
            row.DiscountRate = company.DiscountRate;

            return row;
        }
    }
}
