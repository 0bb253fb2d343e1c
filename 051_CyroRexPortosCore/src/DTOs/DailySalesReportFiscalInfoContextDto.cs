/*
 * Converts the numbered fiscal info context of a daily sales report between transfer form and
 * model. It casts the plain uint number to and from the DailySalesReportNumber primitive and hands
 * the fiscal totals to DailySalesReportFiscalInfoDto.
 */
using System;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class DailySalesReportFiscalInfoContextDto
    {
        public uint DailySalesReportNumber { get; set; }

        public string FiscalMemorySerialNumber { get; set; }

        public DailySalesReportFiscalInfoDto FiscalInfo { get; set; }

        public DailySalesReportFiscalInfoContext ToModel()
        {
            // A null FiscalInfo is passed on as null to the context constructor.
            var fiscalInfo = FiscalInfo?.ToModel();
            return new DailySalesReportFiscalInfoContext(
                (Models.Primitives.DailySalesReportNumber)DailySalesReportNumber,
                FiscalMemorySerialNumber,
                fiscalInfo
            );
        }

        public static DailySalesReportFiscalInfoContextDto Create(DailySalesReportFiscalInfoContext info)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // Create needs info.FiscalInfo to be set, because DailySalesReportFiscalInfoDto.Create
            // throws ArgumentNullException on null; ToModel, by contrast, accepts a missing
            // FiscalInfo.
            return new DailySalesReportFiscalInfoContextDto
            {
                DailySalesReportNumber = (uint)info.Number,
                FiscalInfo = DailySalesReportFiscalInfoDto.Create(info.FiscalInfo),
                FiscalMemorySerialNumber = info.FiscalMemorySerialNumber,
            };
        }
    }
}
