/*
 * Typed view of POS printer options, kept as string key/value pairs in the base class: whether to
 * open the cash drawer, whether to print a logo, and the logo's memory address as a byte.
 * CreateFrom reads any PrintingOptions through these typed properties.
 */
using System;
using System.Collections.Generic;

namespace WellaLio.Core.Printing
{
    public sealed class PosPrintingOptions : PrintingOptions
    {
        public PosPrintingOptions()
        {
        }

        public PosPrintingOptions(PosPrintingOptions options) : base(options)
        {
        }

        private PosPrintingOptions(IDictionary<string, string> options) : base(options)
        {
        }

        public bool? OpenDrawer
        {
            get => GetNullableBooleanValue(nameof(OpenDrawer));
            set => SetValue(nameof(OpenDrawer), value);
        }

        public bool? PrintLogo
        {
            get => GetNullableBooleanValue(nameof(PrintLogo));
            set => SetValue(nameof(PrintLogo), value);
        }

        public byte? LogoMemoryAddress
        {
            // A stored text such as "12" is parsed with byte.Parse into 12.
            get => GetNullableValueOrDefault(nameof(LogoMemoryAddress), byte.Parse);
            set => SetValue(nameof(LogoMemoryAddress), value);
        }

        public static PosPrintingOptions CreateFrom(PrintingOptions options)
        {
            if (options is null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            // The temporary instance only lets the generic dictionary be read through the typed
            // getters. The returned instance keeps just the three POS keys, so any other keys in
            // the source are left out.
            var tmpOptions = new PosPrintingOptions(options.ToDictionary());
            return new PosPrintingOptions()
            {
                OpenDrawer = tmpOptions.OpenDrawer,
                PrintLogo = tmpOptions.PrintLogo,
                LogoMemoryAddress = tmpOptions.LogoMemoryAddress,
            };
        }
    }
}
