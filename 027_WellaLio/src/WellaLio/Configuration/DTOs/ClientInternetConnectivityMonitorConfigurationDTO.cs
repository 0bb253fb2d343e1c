/*
 * Carries the two optional connectivity timeouts between the client and
 * InternetConnectivityMonitorConfiguration. A DTO is built empty, copied from another DTO, or
 * mapped from a configuration, and ToConfiguration maps it back, replacing any null timeout with
 * the configuration's default. The parameterless and mapping constructors pass the shared
 * validator to the base class, and ToConfiguration calls EnsureValidity before building its
 * result.
 */
using System;
using WellaLio.Validation;
using Utilities;

namespace WellaLio.Configuration.DTOs
{
    public sealed class ClientInternetConnectivityMonitorConfigurationDTO : ValidatableObject, IDeepCloneable<ClientInternetConnectivityMonitorConfigurationDTO>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ClientInternetConnectivityMonitorConfigurationDTO() : base(ClientInternetConnectivityMonitorConfigurationValidator.Instance)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dto">The DTO object to make a copy of</param>
        /// <exception cref="ArgumentNullException">Thrown when DTO is <c>null</c>.</exception>
        public ClientInternetConnectivityMonitorConfigurationDTO(ClientInternetConnectivityMonitorConfigurationDTO dto) : base(dto)
        {
            // This copy constructor passes dto to the base constructor before this null check
            // runs, instead of chaining to this().
            if (dto == null)
            {
                throw new ArgumentNullException(nameof(dto));
            }

            // Both timeouts are nullable ints, so assigning them copies the values and the clone
            // shares no state with dto.
            RetryTimeoutMilliseconds = dto.RetryTimeoutMilliseconds;
            RequestTimeoutMilliseconds = dto.RequestTimeoutMilliseconds;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="configuration">The configuration object to be mapped into a DTO object</param>
        /// <exception cref="ArgumentNullException">Thrown when configuration is <c>null</c>.</exception>
        public ClientInternetConnectivityMonitorConfigurationDTO(InternetConnectivityMonitorConfiguration configuration) : this()
        {
            // Chaining to this() hands the validator to the base before the null check, and the
            // mapped values are taken as they are.
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            RetryTimeoutMilliseconds = configuration.RetryTimeoutMilliseconds;
            RequestTimeoutMilliseconds = configuration.RequestTimeoutMilliseconds;
        }

        /// <inheritdoc cref="InternetConnectivityMonitorConfiguration.RetryTimeoutMilliseconds" />
        public int? RetryTimeoutMilliseconds { get; set; }

        /// <inheritdoc cref="InternetConnectivityMonitorConfiguration.RequestTimeoutMilliseconds" />
        public int? RequestTimeoutMilliseconds { get; set; }

        internal InternetConnectivityMonitorConfiguration ToConfiguration()
        {
            // Validation runs before any defaults are applied, so the rules see the raw nullable
            // values.
            EnsureValidity();

            // For example, a RetryTimeoutMilliseconds of 2000 stays 2000, while a null
            // RequestTimeoutMilliseconds becomes DefaultRequestTimeoutMilliseconds.
            return new InternetConnectivityMonitorConfiguration
            {
                RetryTimeoutMilliseconds = RetryTimeoutMilliseconds ?? InternetConnectivityMonitorConfiguration.DefaultRetryTimeoutMilliseconds,
                RequestTimeoutMilliseconds = RequestTimeoutMilliseconds ?? InternetConnectivityMonitorConfiguration.DefaultRequestTimeoutMilliseconds
            };
        }

        public ClientInternetConnectivityMonitorConfigurationDTO DeepClone()
        {
            return new ClientInternetConnectivityMonitorConfigurationDTO(this);
        }

        /// <summary>
        /// The untyped interface member forwards to the typed DeepClone, so both return the same
        /// kind of copy.
        /// </summary>
        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
