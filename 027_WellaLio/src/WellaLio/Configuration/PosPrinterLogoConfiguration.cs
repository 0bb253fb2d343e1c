/*
 * Logo printing options that BindTo copies into the printing layer's logo settings. MemoryAddress
 * is kept in the range 1 to 255, because its setter rejects zero. Mode is translated name for name
 * by a switch that throws for any value it does not list.
 */
using System;
using System.ComponentModel;

using PrintingSettings = WellaLio.Infrastructure.Printing.Configuration;

namespace WellaLio.Configuration
{
    public sealed record PosPrinterLogoConfiguration
    {
        public const byte DefaultMemoryAddress = 1;
        public const bool DefaultEnabled = false;
        public const EscPosLogoMode DefaultMode = EscPosLogoMode.Normal;

        private byte memoryAddress;

        /// <summary>
        /// The backing field would otherwise start at 0, which the setter forbids. Enabled and Mode
        /// keep their type defaults, false and Normal, which match DefaultEnabled and DefaultMode.
        /// </summary>
        public PosPrinterLogoConfiguration()
        {
            MemoryAddress = DefaultMemoryAddress;
        }

        public bool Enabled { get; set; }

        public byte MemoryAddress
        {
            get => memoryAddress;
            set
            {
                if (value == 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                memoryAddress = value;
            }
        }

        public EscPosLogoMode Mode { get; set; }

        /// <summary>
        /// Mode is converted last, so an unknown mode throws only after Enabled and MemoryAddress
        /// have already been written to settings.
        /// </summary>
        internal void BindTo(PrintingSettings.PosPrinterLogoSettings settings)
        {
            if (settings is null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            settings.Enabled = Enabled;
            settings.MemoryAddress = MemoryAddress;
            settings.Mode = ConvertEscPosLogoMode(Mode);
        }

        /// <summary>
        /// Unlisted values, such as (EscPosLogoMode)7, reach the default branch and throw
        /// InvalidEnumArgumentException out of BindTo.
        /// </summary>
        private static PrintingSettings.EscPosLogoMode ConvertEscPosLogoMode(EscPosLogoMode mode)
        {
            switch (mode)
            {
                case EscPosLogoMode.Normal:
                    return PrintingSettings.EscPosLogoMode.Normal;
                case EscPosLogoMode.DoubleWidth:
                    return PrintingSettings.EscPosLogoMode.DoubleWidth;
                case EscPosLogoMode.DoubleHeight:
                    return PrintingSettings.EscPosLogoMode.DoubleHeight;
                case EscPosLogoMode.Quadruple:
                    return PrintingSettings.EscPosLogoMode.Quadruple;
                default:
                    throw new InvalidEnumArgumentException();
            }
        }
    }
}
