/*
 * Holds a POS printer's QR code settings, the mode and the margin flag, as nullable values for
 * serialization. The configuration constructor copies both. BindTo validates the DTO first, then
 * writes back only the values that are set and leaves the target's other settings as they were.
 */
using System;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    public sealed class ClientPrintersPosPrinterQrCodeConfigurationDTO : ValidatableObject
    {
        public ClientPrintersPosPrinterQrCodeConfigurationDTO()
           : base(ClientPrintersPosPrinterQrCodeConfigurationDTOValidator.Instance)
        {
        }

        public ClientPrintersPosPrinterQrCodeConfigurationDTO(PosPrinterQrCodeConfiguration configuration) : this()
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            this.Mode = configuration.Mode;
            this.EnableMargin = configuration.EnableMargin;
        }

        public EscPosQrCodeMode? Mode { get; set; }

        public bool? EnableMargin { get; set; }

        internal void BindTo(PosPrinterQrCodeConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            // Checked before any write, so if validation throws on an undefined Mode, the
            // configuration is untouched.
            this.EnsureValidity();

            if (this.Mode.HasValue)
            {
                configuration.Mode = this.Mode.Value;
            }

            if (this.EnableMargin.HasValue)
            {
                configuration.EnableMargin = this.EnableMargin.Value;
            }
        }
    }
}
