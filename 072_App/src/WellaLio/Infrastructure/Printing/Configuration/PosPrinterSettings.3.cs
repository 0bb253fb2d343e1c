using WellaLio.Core.Data;
using WellaLio.Infrastructure.Printing;

namespace WellaLio.Infrastructure.Printing.Configuration
{
    /// <summary>
    /// Represents options for POS printing of a logo image.
    /// </summary>
    public sealed class PosPrinterLogoSettings
    {
        private bool _enabled;
        /// <summary>
        /// Address of a logo already stored in printer memory; a byte limits it to 0–255.
        /// </summary>
        private byte _memoryAddress;
        private EscPosLogoMode _mode;

        /// <summary>
        /// Gets or sets whether the logo should be printed.
        /// </summary>
        public bool Enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        /// <summary>
        /// Gets or sets the logo address in printer memory.
        /// </summary>
        public byte MemoryAddress
        {
            get => _memoryAddress;
            set => _memoryAddress = value;
        }

        /// <summary>
        /// Gets or sets the logo printing mode.
        /// </summary>
        public EscPosLogoMode Mode
        {
            get => _mode;
            set => _mode = value;
        }
    }

    /// <summary>
    /// Represents options for POS printing of a QR code.
    /// </summary>
    public sealed class PosPrinterQrCodeSettings
    {
        private EscPosQrCodeMode _mode;
        /// <summary>
        /// When false, the QR code is printed with no margin around it.
        /// </summary>
        private bool _enableMargin;

        /// <summary>
        /// Gets or sets the QR code print mode.
        /// </summary>
        public EscPosQrCodeMode Mode
        {
            get => _mode;
            set => _mode = value;
        }

        /// <summary>
        /// Gets or sets whether the QR code margin should be printed.
        /// </summary>
        public bool EnableMargin
        {
            get => _enableMargin;
            set => _enableMargin = value;
        }
    }

    /// <summary>
    /// Represents options for POS printing of cash drawer kick signal.
    /// </summary>
    public sealed class PosPrinterDrawerSettings
    {
        private bool _enabled;
        /// <summary>
        /// Selects which drawer connector pin gets the kick signal; it is used only when Enabled is
        /// true.
        /// </summary>
        private DrawerPin _pin;

        /// <summary>
        /// Gets or sets whether the drawer kick signal should be printed.
        /// </summary>
        public bool Enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        /// <summary>
        /// Gets or sets the printer pin to send drawer kick signal to.
        /// </summary>
        public DrawerPin Pin
        {
            get => _pin;
            set => _pin = value;
        }
    }
}
