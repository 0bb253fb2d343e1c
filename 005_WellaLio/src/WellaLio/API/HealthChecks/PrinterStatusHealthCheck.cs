/*
 * Turns the printer status reported by the client into a health check result. A failed status
 * query yields Unhealthy with the error message in the health data. Otherwise the DTO is stored
 * under "printer", and Evaluate maps its state, paper state and error state to a status and a
 * Slovak description. Evaluate is static and depends only on the DTO.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;
using WellaLio.API.DTOs;

namespace WellaLio.API.HealthChecks
{
    /// <summary>
    /// Represents the health check of the printer status.
    /// </summary>
    public sealed class PrinterStatusHealthCheck : ClientHealthCheck
    {
        public PrinterStatusHealthCheck(IClientProvider clientProvider)
            : base(clientProvider) { }

        protected override async Task<HealthCheckResult> CheckClientHealthAsync(Client client, Dictionary<string, object?> healthData, HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            // The call's outcome is wrapped as a result whose Value is a PrinterStatusDTO built
            // from the returned info; IsSuccess and Error are read below.
            var printerStatusResult = await client.GetPrinterStatusInfoAsync(cancellationToken)
                .AsResult(i => new PrinterStatusDTO(i))
                .ConfigureAwait(false);

            if (printerStatusResult.IsSuccess)
            {
                healthData["printer"] = printerStatusResult.Value;
            }
            else
            {
                healthData["error"] = GetErrorMessage(printerStatusResult.Error);

                // On failure the method returns here with only the error message in the health
                // data, so Evaluate is never reached without a value.
                return HealthCheckResult.Unhealthy("Kontrola stavu tlačiarne zlyhala.", printerStatusResult.Error, healthData);
            }

            var (status, description) = Evaluate(printerStatusResult.Value);
            return new HealthCheckResult(status, description, printerStatusResult.Error, healthData);
        }

        /// <summary>
        /// Starts from Healthy and overwrites status and description in every branch. For example,
        /// Ready with paper NearEnd yields Degraded, while Error with paper Empty yields Unhealthy
        /// with the paper hint appended to the base sentence.
        /// </summary>
        internal static (HealthStatus Status, string Description) Evaluate(PrinterStatusDTO printerStatus)
        {
            ArgumentNullException.ThrowIfNull(printerStatus, nameof(printerStatus));

            var status = HealthStatus.Healthy;
            var description = default(string);

            switch (printerStatus.State)
            {
                case PrinterStatus.Ready:
                    if (printerStatus.PaperState == PrinterPaperStatus.NearEnd)
                    {
                        status = HealthStatus.Degraded;
                        description = "Tlačiareň je pripravená. Papier v tlačiarni sa míňa.";
                    }
                    else
                    {
                        status = HealthStatus.Healthy;
                        description = "Tlačiareň je pripravená.";
                    }
                    break;

                case PrinterStatus.Error:
                    status = HealthStatus.Unhealthy;
                    description = "Tlačiareň nie je pripravená.";

                    // The paper state is checked first; a paper state not listed here leaves only
                    // the base "not ready" sentence.
                    switch (printerStatus.PaperState)
                    {
                        case PrinterPaperStatus.CoverOpen:
                            description += " Skontrolujte, či je kryt tlačiarne správne zatvorený.";
                            break;

                        case PrinterPaperStatus.NearEnd:
                            description += " Papier v tlačiarni sa míňa.";
                            break;

                        case PrinterPaperStatus.Empty:
                            description += " Vložte nový kotúč papiera.";
                            break;

                        case PrinterPaperStatus.Jam:
                            description += " Skontrolujte, či nedošlo k zaseknutiu papiera.";
                            break;

                        // The error state picks the appended hint only when no paper state is
                        // reported, and an unlisted error state falls back to the connection
                        // advice.
                        case null:
                            description += printerStatus.ErrorState switch
                            {
                                PrinterErrorStatus.PaperCutterError => " Rezačka papiera hlási chybu.",
                                PrinterErrorStatus.TemporaryError => " Hlási dočasnú chybu, skúste to o chvíľu znova.",
                                PrinterErrorStatus.AnyError => " Hlási poruchu, kontaktujte servis.",
                                PrinterErrorStatus.NotAvailable => " Nehlási príčinu; skontrolujte, či je pripojená a zapnutá.",
                                _ => " Uistite sa, že tlačiareň je pripojená k úložisku a zapnutá.",
                            };
                            break;
                    }
                    break;

                case PrinterStatus.Unknown:
                    status = HealthStatus.Degraded;
                    description = "Stav tlačiarne sa nepodarilo zistiť.";
                    break;

                // Any other state is Degraded, and its enum name goes into the description
                // unchanged.
                default:
                    status = HealthStatus.Degraded;
                    description = $"Tlačiareň je v stave: {printerStatus.State}";
                    break;
            }

            return (status, description);
        }
    }
}
