/*
 * Holds a health report as a dictionary of entries keyed by check name, with typed accessors for
 * the license, order endpoints and fiscal printers checks, each read through Get with its key
 * constant.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CyroRex.Portos.ApiClient.DTOs
{
	public sealed partial class HealthReportEntriesDto : Dictionary<string, HealthReportEntryDto>
	{
		/// <summary>
		/// These keys must match the entry names used in the report.
		/// </summary>
		internal const string LicenseKey         = "license";
		internal const string OrderEndpointsKey  = "orderEndpoints";
		internal const string FiscalPrintersKey  = "fiscalPrinters";


		public LicenseHealthReportEntryDto        License        => Get<LicenseHealthReportEntryDto>(LicenseKey);
		public OrderEndpointsHealthReportEntryDto OrderEndpoints => Get<OrderEndpointsHealthReportEntryDto>(OrderEndpointsKey);
		public FiscalPrintersHealthReportEntryDto FiscalPrinters => Get<FiscalPrintersHealthReportEntryDto>(FiscalPrintersKey);
	}
}
