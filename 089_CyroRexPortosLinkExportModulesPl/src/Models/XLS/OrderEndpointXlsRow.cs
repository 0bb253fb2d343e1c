using CyroRex.DBF.Attributes;
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.Infrastructure.Resources;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Models.XLS
{
    /// <summary>
    /// One row of the order endpoints (printers) sheet.
    /// </summary>
    internal class OrderEndpointXlsRow
    {
        [StringColumn("NAZOV", Constants.MaxOleDbColumnContentLength)]
        public string Name { get; set; }

        [StringColumn("TYP", Constants.MaxOleDbColumnContentLength, false)]
        public string Type { get; set; }

        [StringColumn("ADRESA", Constants.MaxOleDbColumnContentLength, false)]
        public string Address { get; set; }

        [LogicalColumn("AKTIVNY", false)]
        public bool? IsActive { get; set; }

        /// <summary>
        /// An empty AKTIVNY cell imports as inactive and a missing address as empty. Settings
        /// always start fresh.
        /// </summary>
        public OrderEndpoint AsOrderEndpoint()
        {
            // A row without a type is a generic endpoint, as the ones created from products are.
            return new OrderEndpoint
            {
                Name = Name,
                Type = string.IsNullOrEmpty(Type) ? "Generic" : Type,
                Address = Address ?? string.Empty,
                IsActive = IsActive.GetValueOrDefault(),
                Settings = new OrderEndpointSettings(),
            };
        }

        /// <summary>
        /// Settings are not written, so an exported and re-imported endpoint gets default settings.
        /// </summary>
        public static OrderEndpointXlsRow FromOrderEndpoint(OrderEndpoint orderEndpoint)
        {
            return new OrderEndpointXlsRow
            {
                Name = orderEndpoint.Name,
                Type = orderEndpoint.Type,
                Address = orderEndpoint.Address,
                IsActive = orderEndpoint.IsActive,
            };
        }
    }
}
