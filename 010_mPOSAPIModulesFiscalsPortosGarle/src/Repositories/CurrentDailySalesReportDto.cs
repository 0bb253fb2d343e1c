/*
 * Holds one stored document per fiscal name and fiscal memory serial number pair, wrapping this
 * module's daily sales report DTO rather than the core DTO of the same name.
 */
using System.ComponentModel.DataAnnotations;
using mPOS.API.Modules.Fiscals.PortosGarlelia.DTOs;
using CyroRex.mPOS.Core.DTOs;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Repositories
{
	using DailySalesReportDto = mPOS.API.Modules.Fiscals.PortosGarlelia.DTOs.DailySalesReportDto;
    internal sealed class CurrentDailySalesReportDto : VersionableObjectDto
    {
        /// <summary>
        /// Left empty for new documents; the repository's registered generator fills it with an
        /// ObjectId string on save.
        /// </summary>
        [Key]
        public string Id { get; set; }
        public string FiscalName { get; set; }
        public string FiscalMemorySerialNumber { get; set; }
        public DailySalesReportDto DailySalesReport { get; set; }
    }
}
