/*
 * Converts a daily sales report between its transfer form and the DailySalesReport model in both
 * directions. ToModel and Create copy the same ten values field for field and hand the nested
 * parts to the cash transfer and fiscal info converters. The object version travels with the data:
 * SetVersionFrom carries it one way, and GetVersion plus SetVersion carry it the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.DTOs.Extensions;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class DailySalesReportDto : VersionableObjectDto
    {
        [Key]
        public string Id { get; set; }

        public string FiscalName { get; set; }

        public uint Number { get; set; }

        public string FiscalMemorySerialNumber { get; set; }

        public DateTime OpenDate { get; set; }

        public DateTime? CloseDate { get; set; }

        public string CurrencyLabel { get; set; }

        public List<CashTransferDto> CashTransfers { get; set; }

        public DailySalesReportFiscalInfoDto FiscalInfo { get; set; }

        public DailySalesReportStatus State { get; set; }

        public DailySalesReport ToModel()
        {
            // A null CashTransfers list becomes an empty CashTransfers model rather than null, so
            // a model built here always has a collection. After a round trip through Create, a
            // null list therefore comes back as an empty list.
            var cashTransfers = CashTransfers?.ToCashTransfers()
                ?? new CashTransfers();
            // Unlike the transfers, a missing FiscalInfo stays null in the model.
            var fiscalInfo = FiscalInfo?.ToModel();
            var model = new DailySalesReport
            {
                Id = Id,
                FiscalName = FiscalName,
                Number = Number,
                FiscalMemorySerialNumber = FiscalMemorySerialNumber,
                OpenDate = OpenDate,
                CloseDate = CloseDate,
                CurrencyLabel = CurrencyLabel,
                CashTransfers = cashTransfers,
                FiscalInfo = fiscalInfo,
                State = State
            };
            model.SetVersionFrom(this);
            return model;
        }

        public static DailySalesReportDto Create(DailySalesReport dsr)
        {
            if (dsr == null)
            {
                throw new ArgumentNullException(nameof(dsr));
            }

            // The version is read from the model before the DTO exists and is applied once the DTO
            // is built.
            int version = dsr.GetVersion();
            // Each transfer is converted with CashTransferDto.Create into a new list, and
            // dsr.CashTransfers is enumerated directly, so the model must carry a collection here.
            var cashTransfers = dsr.CashTransfers
                .Select(CashTransferDto.Create).ToList();
            var fiscalInfoDto = dsr.FiscalInfo
                .IfNotNull(DailySalesReportFiscalInfoDto.Create);
            var dto = new DailySalesReportDto
            {
                Id = dsr.Id,
                FiscalName = dsr.FiscalName,
                Number = dsr.Number,
                FiscalMemorySerialNumber = dsr.FiscalMemorySerialNumber,
                OpenDate = dsr.OpenDate,
                CloseDate = dsr.CloseDate,
                CurrencyLabel = dsr.CurrencyLabel,
                CashTransfers = cashTransfers,
                FiscalInfo = fiscalInfoDto,
                State = dsr.State
            };
            dto.SetVersion(version);
            return dto;
        }
    }
}
