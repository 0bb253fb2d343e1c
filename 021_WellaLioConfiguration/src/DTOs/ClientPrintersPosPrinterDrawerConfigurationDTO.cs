/*
 * Carries a POS printer's cash-drawer settings between the configuration object and its serialized
 * form. The constructor taking a configuration copies both values into nullable properties. BindTo
 * writes them back after validation and skips any that are null.
 */
using System;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    public sealed class ClientPrintersPosPrinterDrawerConfigurationDTO : ValidatableObject
    {
        /// <summary>
        /// Hands the shared drawer validator singleton to the base object.
        /// </summary>
        public ClientPrintersPosPrinterDrawerConfigurationDTO()
           : base(ClientPrintersPosPrinterDrawerConfigurationDTOValidator.Instance)
        {
        }

        public ClientPrintersPosPrinterDrawerConfigurationDTO(PosPrinterDrawerConfiguration configuration) : this()
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            this.Enabled = configuration.Enabled;
            this.Pin = configuration.Pin;
        }

        public bool? Enabled { get; set; }

        public DrawerPin? Pin { get; set; }

        internal void BindTo(PosPrinterDrawerConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            // Runs before any assignment, so if validation throws, the target configuration is
            // left unchanged.
            this.EnsureValidity();

            if (this.Enabled.HasValue)
            {
                configuration.Enabled = this.Enabled.Value;
            }

            if (this.Pin.HasValue)
            {
                configuration.Pin = this.Pin.Value;
            }
        }
    }
}
