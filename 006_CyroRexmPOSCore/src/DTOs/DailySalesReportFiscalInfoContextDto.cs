/*
 * Wraps a report number, a fiscal memory serial number and fiscal info for transport, and rebuilds
 * the context model through its three-argument constructor in ToModel.
 */
using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.mPOS.Core.DTOs
{
    public class DailySalesReportFiscalInfoContextDto
    {
        public uint DailySalesReportNumber { get; set; }
        public string FiscalMemorySerialNumber { get; set; }
        public DailySalesReportFiscalInfoDto FiscalInfo { get; set; }

        public DailySalesReportFiscalInfoContext ToModel()
        {
            // A null FiscalInfo reaches the constructor as null.
            var fiscalInfo = FiscalInfo?.ToModel();
            return new DailySalesReportFiscalInfoContext(
                this.DailySalesReportNumber, 
                this.FiscalMemorySerialNumber, 
                fiscalInfo);
        }

        public static DailySalesReportFiscalInfoContextDto Create(DailySalesReportFiscalInfoContext info)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));

            // FiscalInfo is passed straight to DailySalesReportFiscalInfoDto.Create, which throws
            // ArgumentNullException when it is null, so a context without fiscal info cannot be
            // converted here even though ToModel accepts one.
            return new DailySalesReportFiscalInfoContextDto
            {
                DailySalesReportNumber = info.DailySalesReportNumber,
                FiscalInfo = DailySalesReportFiscalInfoDto.Create(info.FiscalInfo),
                FiscalMemorySerialNumber = info.FiscalMemorySerialNumber,
            };
        }
    }
}
