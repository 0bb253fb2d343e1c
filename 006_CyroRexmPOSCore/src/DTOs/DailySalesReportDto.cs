/*
 * Maps a daily sales report, identified by Id, between its model and a versioned DTO, including
 * its list of cash transfers and its fiscal info. ToModel converts the nested parts first, then
 * assigns all fields inside BeginInit/EndInit and copies the version before EndInit. Create reads
 * the version first, converts the nested parts through their DTO Create methods and applies the
 * version last.
 */
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.DTOs.Extensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CyroRex.mPOS.Core.DTOs
{
    public class DailySalesReportDto : VersionableObjectDto
    {
        [Key]
        public string Id { get; set; }
        public string FiscalName { get; set; }
        public uint Number { get; set; }
        public string FiscalMemorySerialNumber { get; set; }
        public DateTime OpenDate { get; set; }
        public string CurrencyLabel { get; set; }

        public List<CashTransferDto> CashTransfers { get; set; }
        public DailySalesReportFiscalInfoDto FiscalInfo { get; set; }

        public DailySalesReport ToModel()
        {
            // A null CashTransfers list or a null FiscalInfo stays null on the model; an empty
            // list still goes through ToCashTransfers.
            var cashTransfers = CashTransfers?.ToCashTransfers();
            var fiscalInfo = FiscalInfo?.ToModel();

            var model = new DailySalesReport();
            
            model.BeginInit();

            model.Id = Id;
            model.FiscalName = FiscalName;
            model.Number = Number;
            model.FiscalMemorySerialNumber = FiscalMemorySerialNumber;
            model.OpenDate = OpenDate;
            model.CurrencyLabel = CurrencyLabel;
            model.CashTransfers = cashTransfers;
            model.FiscalInfo = fiscalInfo;

            model.SetVersionFrom(this);
            model.EndInit();

            return model;
        }

        public static DailySalesReportDto Create(DailySalesReport dsr)
        {
            if (dsr == null) throw new ArgumentNullException(nameof(dsr));

            var version = dsr.GetVersion();
            // Each transfer is mapped with CashTransferDto.Create into a new list; a null list on
            // the report stays null in the DTO.
            var cashTransfers = dsr.CashTransfers?.Select(CashTransferDto.Create).ToList();
            var fiscalInfo = dsr.FiscalInfo.IfNotNull(DailySalesReportFiscalInfoDto.Create);

            var dto = new DailySalesReportDto
            {
                Id = dsr.Id,
                FiscalName = dsr.FiscalName,
                Number = dsr.Number,
                FiscalMemorySerialNumber = dsr.FiscalMemorySerialNumber,
                OpenDate = dsr.OpenDate,
                CurrencyLabel = dsr.CurrencyLabel,
                CashTransfers = cashTransfers,
                FiscalInfo = fiscalInfo,
            };

            // The version is applied only after the object initializer has set every other
            // property.
            dto.SetVersion(version);

            return dto;
        }
    }
}
