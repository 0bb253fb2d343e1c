/*
 * Carries an alert action's name and URL, mapped to JSON fields.
 */
using System;
using Newtonsoft.Json;

namespace WellaLio.Licensing.Portal.Dtos;

public sealed class LicenseVerificationResultAlertCallToActionDto
{
	/// <summary>
	/// Required.Always makes Json.NET reject a missing or null value, despite the nullable types.
	/// </summary>
	[JsonProperty("name", Required = Required.Always)]
	public string? Name { get; set; }

	[JsonProperty("url", Required = Required.Always)]
	public Uri? Url { get; set; }
}
