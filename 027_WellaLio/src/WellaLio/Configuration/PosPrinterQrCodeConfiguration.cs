/*
 * QR code options bound into the printing layer's QR settings. Mode and EnableMargin start at
 * their type defaults, EscPos and false, which equal DefaultMode and DefaultEnableMargin.
 */
using System;
using System.ComponentModel;

using PrintingSettings = WellaLio.Infrastructure.Printing.Configuration;

namespace WellaLio.Configuration
{
    public sealed record PosPrinterQrCodeConfiguration
    {
        public const EscPosQrCodeMode DefaultMode = EscPosQrCodeMode.EscPos;
        public const bool DefaultEnableMargin = false;

        public EscPosQrCodeMode Mode { get; set; }
        public bool EnableMargin { get; set; }

        internal void BindTo(PrintingSettings.PosPrinterQrCodeSettings settings)
        {
            if (settings is null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            settings.Mode = ConvertQrCodeMode(Mode);
            settings.EnableMargin = EnableMargin;
        }

        /// <summary>
        /// Only EscPos and Bitmap have cases. Sanei, Masung or any out-of-range value fall to the
        /// default branch, so BindTo throws InvalidEnumArgumentException for them after nothing has
        /// been written to settings.
        /// </summary>
        private static PrintingSettings.EscPosQrCodeMode ConvertQrCodeMode(EscPosQrCodeMode mode)
        {
            switch (mode)
            {
                case EscPosQrCodeMode.EscPos:
                    return PrintingSettings.EscPosQrCodeMode.EscPos;
                case EscPosQrCodeMode.Bitmap:
                    return PrintingSettings.EscPosQrCodeMode.Bitmap;
                default:
                    throw new InvalidEnumArgumentException();
            }
        }
    }
}
