/*
 * Mirrors a POS printer logo configuration (enabled flag, memory address and mode) as nullable
 * properties, so it can be serialized and only partly specified. Building one from a configuration
 * copies all three values. BindTo validates, then overwrites only the target properties whose DTO
 * counterpart has a value.
 */
using System;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    public sealed class ClientPrintersPosPrinterLogoConfigurationDTO : ValidatableObject
    {
        /// <summary>
        /// Every instance shares the same logo validator singleton.
        /// </summary>
        public ClientPrintersPosPrinterLogoConfigurationDTO()
           : base(ClientPrintersPosPrinterLogoConfigurationDTOValidator.Instance)
        {
        }

        public ClientPrintersPosPrinterLogoConfigurationDTO(PosPrinterLogoConfiguration configuration) : this()
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            this.Enabled = configuration.Enabled;
            this.MemoryAddress = configuration.MemoryAddress;
            this.Mode = configuration.Mode;
        }

        public bool? Enabled { get; set; }

        public byte? MemoryAddress { get; set; }

        public EscPosLogoMode? Mode { get; set; }

        internal void BindTo(PosPrinterLogoConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            // Runs before any assignment, so if this throws, for example on a MemoryAddress of 0,
            // nothing in the target has changed yet.
            this.EnsureValidity();

            if (this.Enabled.HasValue)
            {
                configuration.Enabled = this.Enabled.Value;
            }

            if (this.MemoryAddress.HasValue)
            {
                configuration.MemoryAddress = this.MemoryAddress.Value;
            }

            if (this.Mode.HasValue)
            {
                configuration.Mode = this.Mode.Value;
            }
        }
    }
}
