/*
 * A storage envelope that pairs a virtual fiscal device name with its current daily sales report.
 * The Key-marked Name serves as the document identifier.
 */
using System.ComponentModel.DataAnnotations;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Fiscals.Virtual.Models.DTO;
using DailySalesReportDto = CyroRex.mPOS.Fiscals.Virtual.Models.DTO.DailySalesReportDto;

namespace mPOS.API.Modules.Fiscal.Virtual.Repositories.MongoDB
{
    internal sealed class VirtualFiscalDailySalesReportDto : VersionableObjectDto
    {
        [Key]
        public string Name { get; set; }
        public DailySalesReportDto DailySalesReport { get; set; }
    }
}
