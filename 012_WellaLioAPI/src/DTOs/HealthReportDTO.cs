using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Newtonsoft.Json;

namespace WellaLio.API.DTOs
{
	/// <summary>
	/// The health endpoint's answer: the overall status and each check's status, description and
	/// data (queue, subject, printer, storage, network, license).
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public sealed class HealthReportDTO
	{
		public HealthReportDTO(HealthReport report)
		{
			if (report == null)
				throw new ArgumentNullException(nameof(report));

			Status = report.Status;
			TotalDuration = report.TotalDuration;
			// Entries keep the check names of the report as their keys, and those keys are unique
			// because they come from a dictionary.
			Entries = report.Entries.ToDictionary(i => i.Key, i => new HealthReportEntryDTO(i.Value));
		}

		/// <summary>
		/// Getter-only: the report fills these values and they are only written out.
		/// </summary>
		[JsonProperty]
		public HealthStatus Status { get; }

		[JsonProperty]
		public TimeSpan TotalDuration { get; }

		[JsonProperty]
		public IReadOnlyDictionary<string, HealthReportEntryDTO> Entries { get; }
	}

	[JsonObject(MemberSerialization.OptIn)]
	public sealed class HealthReportEntryDTO
	{
		public HealthReportEntryDTO(HealthReportEntry entry)
		{
			Status = entry.Status;
			// Falls back to the exception message. When both are null, the property is left out of
			// the JSON.
			Description = entry.Description ?? entry.Exception?.Message;
			Duration = entry.Duration;
			Data = entry.Data;
			Tags = entry.Tags;
		}

		[JsonProperty]
		public HealthStatus Status { get; }

		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string? Description { get; }

		[JsonProperty]
		public TimeSpan Duration { get; }

		[JsonProperty]
		public IReadOnlyDictionary<string, object> Data { get; }

		[JsonProperty]
		public IEnumerable<string> Tags { get; }
	}
}
