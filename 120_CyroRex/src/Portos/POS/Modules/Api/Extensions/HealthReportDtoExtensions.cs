/*
 * Converts a health report received from the server into the app's model types.
 * ToPortosHealthReport copies the top-level status and duration. Each keyed entry is then
 * dispatched on its runtime DTO type to a per-kind converter. That converter copies status,
 * duration and description, reduces an exception DTO to its message, and converts the data payload
 * through a ToModel overload. Fiscal-printer and order-endpoint payloads hold lists of keyed
 * results, which become standard HealthCheckResult values. An unknown entry type or status throws
 * instead of being skipped.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using CyroRex.Portos.ApiClient.DTOs;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Models;

namespace CyroRex.Portos.POS.Modules.Api.Extensions;

internal static class HealthReportDtoExtensions
{
	public static PortosHealthReport ToPortosHealthReport(this HealthReportDto dto)
	{
		if (dto is null)
		{
			throw new ArgumentNullException(nameof(dto));
		}

		var entries = dto.Entries.ToHealthReportEntries();
		return new(dto.Status, dto.TotalDuration, entries);
	}

	static HealthReportEntries ToHealthReportEntries(this HealthReportEntriesDto dto)
	{
		if (dto is null)
		{
			throw new ArgumentNullException(nameof(dto));
		}

		// Only the feature branch uses the entry's key, as a fallback display name.
		return new(dto.Select(i =>
		{
			if (i.Value is LicenseHealthReportEntryDto licenseEntryDto)
			{
				// The cast gives the lambda one common return type, so the derived entry types
				// returned by the other branches convert to it.
				return (PrismWpfApp.Modules.PortosApi.Abstractions.Models.HealthReportEntry)ToLicenseHealthReportEntry(licenseEntryDto);
			}
			else if (i.Value is OrderEndpointsHealthReportEntryDto orderEndpointsEntryDto)
			{
				return ToOrderEndpointsHealthReportEntry(orderEndpointsEntryDto);
			}
			else if (i.Value is FiscalPrintersHealthReportEntryDto fiscPrintersHealthReportEntryDto)
			{
				return ToFiscalPrintersHealthReportEntry(fiscPrintersHealthReportEntryDto);
			}
			else if (i.Value is FeatureHealthReportEntryDto featureEntryDto)
			{
				return ToFeatureHealthReportEntry(featureEntryDto, i.Key);
			}

			// An entry of none of the four known kinds aborts the whole conversion instead of
			// being dropped.
			throw new NotImplementedException("Unknown health report DTO type.");
		}));
	}

	static FeatureHealthReportEntry ToFeatureHealthReportEntry(this FeatureHealthReportEntryDto dto, string key)
	{
		if (dto is null)
		{
			throw new ArgumentNullException(nameof(dto));
		}

		// Falls back to the key when Data is null or its DisplayName is blank. For example, key
		// "db" with DisplayName "  " gives "db".
		var displayName = !string.IsNullOrWhiteSpace(dto.Data?.DisplayName) ? dto.Data.DisplayName : key;
		return new(displayName, dto.Status, dto.Duration, dto.Description, dto.Exception?.ToModel(), dto.Data.ToModel());
	}

	/// <summary>
	/// Wraps the DTO object itself rather than copying fields out of it.
	/// </summary>
	static FeatureHealthReportEntryData ToModel(this FeatureHealthReportEntryDataDto dto)
	{
		return new(dto);
	}

	static LicenseHealthReportEntry ToLicenseHealthReportEntry(this LicenseHealthReportEntryDto dto)
	{
		if (dto is null)
		{
			throw new ArgumentNullException(nameof(dto));
		}

		return new(dto.Status, dto.Duration, dto.Description, dto.Exception?.ToModel(), dto.Data.ToModel());
	}

	static HealthReportException ToModel(this HealthReportExceptionDto dto)
	{
		if (dto is null)
		{
			throw new ArgumentNullException(nameof(dto));
		}

		// Keeps only the message.
		return new(dto.Message);
	}

	static LicenseHealthReportEntryData ToModel(this LicenseHealthReportEntryDataDto dto)
	{
		if (dto is null)
		{
			throw new ArgumentNullException(nameof(dto));
		}

		return new(dto.RemaningDays, dto.ExpirationDate);
	}

	static FiscalPrintersHealthReportEntry ToFiscalPrintersHealthReportEntry(this FiscalPrintersHealthReportEntryDto dto)
	{
		if (dto is null)
		{
			throw new ArgumentNullException(nameof(dto));
		}

		return new(dto.Status, dto.Duration, dto.Description, dto.Exception?.ToModel(), dto.Data.ToModel());
	}

	static FiscalPrintersHealthReportEntryData ToModel(this FiscalPrintersHealthReportEntryDataDto dto)
	{
		if (dto is null)
		{
			throw new ArgumentNullException(nameof(dto));
		}

		// ToList converts every item now, so a null item throws here rather than when the list is
		// later read.
		return new(dto.Entries.Select(i => i.ToModel()).ToList());
	}

	static FiscalPrintersHealthReportEntryDataItem ToModel(this FiscalPrintersHealthReportEntryDataItemDto dto)
	{
		if (dto is null)
		{
			throw new ArgumentNullException(nameof(dto));
		}

		return new(dto.Key, dto.Result.ToModel());
	}

	static HealthCheckResult ToModel(this HealthCheckResultDto dto)
	{
		if (dto is null)
		{
			throw new ArgumentNullException(nameof(dto));
		}

		var status = dto.Status;
		// The exception becomes a plain Exception carrying only the message. Healthy results take
		// none, because HealthCheckResult.Healthy has no exception parameter.
		var exception = dto.Exception is not null ? new Exception(dto.Exception.Message) : null;
		if (status == HealthStatus.Healthy)
		{
			return HealthCheckResult.Healthy(dto.Description, dto.Data);
		}
		else if (status == HealthStatus.Degraded)
		{
			return HealthCheckResult.Degraded(dto.Description, exception, dto.Data);
		}
		else if (status == HealthStatus.Unhealthy)
		{
			return HealthCheckResult.Unhealthy(dto.Description, exception, dto.Data);
		}
		else
		{
			// Any status outside the three HealthStatus values throws.
			throw new NotImplementedException("Unknown health status");
		}
	}

	static OrderEndpointsHealthReportEntry ToOrderEndpointsHealthReportEntry(this OrderEndpointsHealthReportEntryDto dto)
	{
		if (dto is null)
		{
			throw new ArgumentNullException(nameof(dto));
		}

		return new(dto.Status, dto.Duration, dto.Description, dto.Exception?.ToModel(), dto.Data.ToModel());
	}

	static OrderEndpointsHealthReportEntryData ToModel(this OrderEndpointsHealthReportEntryDataDto dto)
	{
		if (dto is null)
		{
			throw new ArgumentNullException(nameof(dto));
		}

		// ToList converts every item immediately, as in the fiscal-printer data.
		return new(dto.Entries.Select(i => i.ToModel()).ToList());
	}

	static OrderEndpointsHealthReportEntryDataItem ToModel(this OrderEndpointsHealthReportEntryDataItemDto dto)
	{
		if (dto is null)
		{
			throw new ArgumentNullException(nameof(dto));
		}

		return new(dto.Key, dto.Result.ToModel());
	}
}
