/*
 * Checks the identification and authentication data of every subject. It loads the current time
 * and all subjects, and reports Unhealthy when loading fails or no subject exists. Otherwise it
 * evaluates each subject's certificate against that time. Expired or about-to-expire certificates
 * set the status and produce one description line each, joined with new lines, and the subject
 * DTOs are stored under "subjects".
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;
using WellaLio.API.DTOs;

namespace WellaLio.API.HealthChecks
{
    /// <summary>
    /// Represents the health check of the subject identification and authentification data.
    /// </summary>
    public sealed class SubjectValidityHealthCheck : ClientHealthCheck
    {
        public SubjectValidityHealthCheck(IClientProvider clientProvider)
            : base(clientProvider) { }

        protected override async Task<HealthCheckResult> CheckClientHealthAsync(Client client, Dictionary<string, object?> healthData, HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            // Load context necessary for evaluation actual state of the data.
            var now = default(DateTimeOffset);
            var subjects = default(IReadOnlyCollection<Subject>);
            try
            {
                now = await client.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);
                subjects = await client.SubjectProvider.GetAllAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception error)
            {
                healthData["error"] = GetErrorMessage(error);

                return HealthCheckResult.Unhealthy("Kontrola stavu identifikačných a autentifikačných údajov zlyhala.", error, healthData);
            }

            // An empty subject collection is reported as Unhealthy without an exception, asking
            // for the initialization package.
            if (subjects.Count is 0)
            {
                return HealthCheckResult.Unhealthy("Prosím vložte inicializačný balíček pozostávajúci z identifikačných a autentifikačných údajov.", null, healthData);
            }

            var subjectInfos = subjects.Select(i => CreateSubjectDto(i, now)).ToImmutableList();

            // Only the certificate part of each subject DTO is examined for expiry.
            var problematicCertificates = subjectInfos.Select(i => i.Certificate)
                .Where(i => i.IsExpired || i.IsAboutToExpire).ToImmutableList();

            var exceededCertificates = problematicCertificates
                .Where(i => i.IsExpired).ToImmutableList();

            // Expired certificates are removed, so one that is both expired and flagged as about
            // to expire counts only as expired.
            var aboutToExpireCertificates = problematicCertificates
                .Except(exceededCertificates)
                .Where(i => i.IsAboutToExpire).ToImmutableList();

            var status = HealthStatus.Healthy;
            var descriptions = new List<string>();

            if (problematicCertificates.Count > 0)
            {
                // When both kinds are present, only this branch runs: the status is Degraded and
                // the description lists only the about-to-expire certificates.
                if (aboutToExpireCertificates.Count > 0)
                {
                    status = HealthStatus.Degraded;
                    descriptions.AddRange(aboutToExpireCertificates.Select(certificate =>
                        $"Autentifikačné údaje k on-line pokladnici {certificate.CashRegisterCode} " +
                        $"exspirujú o {certificate.DaysToExpire} dní."));
                }
                else if (exceededCertificates.Count > 0)
                {
                    status = HealthStatus.Unhealthy;
                    descriptions.AddRange(exceededCertificates.Select(certificate =>
                        $"Autentifikačné údaje k on-line pokladnici {certificate.CashRegisterCode} " +
                        $"sú exspirované."));
                }

                // The fixed value 30 is added to the health data whenever any certificate is
                // problematic.
                healthData["isAboutToExpireDaysThreshold"] = 30;
            }
            else
            {
                status = HealthStatus.Healthy;
                descriptions.Add("Identifikačné a autentifikačné údaje sú v poriadku.");
            }

            healthData["subjects"] = subjectInfos;

            var description = string.Join(Environment.NewLine, descriptions);
            return new HealthCheckResult(status, description, null, healthData);
        }

        /// <summary>
        /// Every subject is evaluated against the same time value, so expiry flags and day counts
        /// agree within one check.
        /// </summary>
        private static SubjectDTO CreateSubjectDto(Subject subject, DateTimeOffset now)
        {
            var identity = new IdentityDTO(subject.Identity);
            var certificate = new CertificateInfoDTO(new CertificateInfo(subject.Certificate, now));

            return new SubjectDTO(identity, certificate);
        }
    }
}
