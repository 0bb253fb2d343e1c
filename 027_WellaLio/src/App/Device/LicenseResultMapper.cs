/*
 * Turns a license service response into the immutable verification record types. The whole
 * response is split into a storage result, a feature list and an alert list, and each part is
 * handled by a smaller mapper for one object. Collections and optional objects that arrive null
 * stay null rather than becoming empty. Storage and feature errors are folded into their alert
 * lists as error alerts. A single required object that is null makes Guard throw.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;
using WellaLio;

namespace App.Device;

internal static class LicenseResultMapper
{
    internal static LicenseVerificationRecord ToVerificationResult(
        VerificationRequest request, ApiResponse resultDto
    )
    {
        Guard.IsNotNull(request);
        Guard.IsNotNull(resultDto);

        // Storage is required: ToStorageResult throws if the response carries no storage block.
        var storageResult = ToStorageResult(resultDto.Storage);
        // A missing feature or alert list stays null instead of becoming an empty list.
        // ToImmutableList snapshots the mutable list built by the mapper.
        var features = ToFeatures(resultDto.Features)?.ToImmutableList();
        var alerts = ToAlerts(resultDto.Alerts)?.ToImmutableList();

        return new LicenseVerificationRecord(request, resultDto.ProcessTime, storageResult, features, alerts);
    }

    [return: NotNullIfNotNull(nameof(alerts))]
    internal static IList<LicenseVerificationResultAlert>? ToAlerts(
        IEnumerable<Alert>? alerts
    )
    {
        // ToList makes the lazy Select run immediately, so a null element reaches ToAlert and
        // throws here.
        return alerts?.Select(ToAlert).ToList();
    }

    internal static LicenseVerificationResultAlert ToAlert(
        Alert alert
    )
    {
        Guard.IsNotNull(alert);

        return new LicenseVerificationResultAlert(
            alert.Type,
            alert.Message,
            alert.Code,
            alert.Priority,
            ToCallToAction(alert.CallToAction)
        );
    }

    [return: NotNullIfNotNull(nameof(callToActionDto))]
    internal static LicenseVerificationResultAlertCallToAction? ToCallToAction(
        CallToAction? callToActionDto
    )
    {
        if (callToActionDto is null)
        {
            return null;
        }

        return new LicenseVerificationResultAlertCallToAction(callToActionDto.Name, callToActionDto.Url);
    }

    /// <summary>
    /// Folds an optional error object into the alert list as an error alert, so callers see one
    /// list.
    /// </summary>
    internal static IList<LicenseVerificationResultAlert>? ToAlerts(
        IEnumerable<Alert>? alertDtos,
        ErrorInfo? exceptionInfoDto
    )
    {
        var alerts = ToAlerts(alertDtos);
        if (exceptionInfoDto is not null)
        {
            // The list is created only when an error exists. For example, null alert DTOs plus an
            // error with message "X" and code 5 give a one-item list instead of null.
            alerts ??= new List<LicenseVerificationResultAlert>();

            var alert = LicenseVerificationResultAlert.CreateError(exceptionInfoDto.Message, exceptionInfoDto.Code);
            // The error is skipped when an alert with the same message and code is already
            // present, so a problem the service reports twice appears once.
            if (!alerts.Any(a => a.Message == alert.Message && a.Code == alert.Code))
            {
                alerts.Add(alert);
            }
        }

        return alerts;
    }

    internal static LicenseVerificationResultStorage ToStorageResult(
        JsonResultStorage resultDto
    )
    {
        Guard.IsNotNull(resultDto);

        var customerWarranty = ToDateTimeRange(resultDto.CustomerWarranty);
        // Storage-level alerts and the storage error are merged into one immutable list.
        var alerts = ToAlerts(resultDto.Alerts, resultDto.Error)?.ToImmutableList();

        return new LicenseVerificationResultStorage(resultDto.IsValid, resultDto.IsInCustomerWarranty, customerWarranty, alerts);
    }

    [return: NotNullIfNotNull(nameof(featureDtos))]
    internal static IList<LicenseVerificationResultFeature>? ToFeatures(
        IEnumerable<JsonLicenseVerificationResultFeature>? featureDtos
    )
    {
        return featureDtos?.Select(ToFeature).ToList();
    }

    internal static LicenseVerificationResultFeature ToFeature(
        JsonLicenseVerificationResultFeature resultDto
    )
    {
        Guard.IsNotNull(resultDto);

        var validity = ToDateTimeRange(resultDto.Validity);
        // Each feature gets its own merged alert list, built from that feature's alerts and error.
        var alerts = ToAlerts(resultDto.Alerts, resultDto.Error)?.ToImmutableList();

        return new LicenseVerificationResultFeature(resultDto.Sku, resultDto.IsValid, resultDto.Version, validity, alerts);
    }

    [return: NotNullIfNotNull(nameof(rangeDto))]
    internal static DateTimeRange? ToDateTimeRange(
        DateRange? rangeDto
    )
    {
        if (rangeDto is null)
        {
            return null;
        }

        // Start and End are copied as given, and their order is not checked.
        return new DateTimeRange(rangeDto.Start, rangeDto.End);
    }
}
