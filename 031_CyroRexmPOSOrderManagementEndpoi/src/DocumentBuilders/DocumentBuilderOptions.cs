/*
 * Exposes an endpoint's settings as typed document options with fallbacks. Every property reads
 * the settings store on each access, so a changed setting shows up the next time a builder reads
 * it; only the characters-per-line fallback is fixed in the constructor, from the logo
 * double-width flag. Builders read these options at construction for font style and encoding, and
 * again while writing for copies, end lines and the logo.
 */
using System;
using System.Text;
using CyroRex.mPOS.Core.Interfaces;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.DocumentBuilders
{
    internal sealed class DocumentBuilderOptions
    {
        private readonly IReadOnlySettings settings;
        private readonly uint defaultCharactersPerLine;
        private readonly uint defaultNumberOfLinesOnDocumentEnd;

        public DocumentBuilderOptions(IReadOnlySettings settings, uint defaultCharactersPerLine = 42,
            uint defaultNumberOfLinesOnDocumentEnd = 0)
        {
            // The settings must be assigned before the next statement, which reads
            // IsLogoDoubleWidthEnabled through them.
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));

            // A double-width logo halves the fallback width, so 42 becomes 21 and the TM220 value
            // of 32 becomes 16; an explicit CharactersPerLine setting is never halved.
            this.defaultCharactersPerLine =
                IsLogoDoubleWidthEnabled ? defaultCharactersPerLine / 2 : defaultCharactersPerLine;
            this.defaultNumberOfLinesOnDocumentEnd = defaultNumberOfLinesOnDocumentEnd;
        }

        public int CopiesCount
        {
            // A missing, zero or negative value gives one copy, which also meets the Document
            // constructor's minimum of 1.
            get { return System.Math.Max(settings.GetAsOrDefault<int>("CopiesCount"), 1); }
        }

        public bool DoubleWidthFont
        {
            get { return settings.GetAsOrDefault<bool>("DoubleWidthFont"); }
        }

        public bool DoubleHeightFont
        {
            get { return settings.GetAsOrDefault<bool>("DoubleHeightFont"); }
        }

        public bool IsBeepEnabled
        {
            get { return settings.GetAsOrDefault<bool>("IsBeepEnabled"); }
        }

        public bool HighlightOrderNumber
        {
            get { return settings.GetAsOrDefault<bool>("HighlightOrderNumber"); }
        }

        public bool SkipItemsPrinting
        {
            get { return settings.GetAsOrDefault<bool>("SkipItemsPrinting"); }
        }

        public bool IsDeliveryInfoEnabled
        {
            // This flag passes true as its fallback, unlike the other flags here.
            get { return settings.GetAsOrDefault<bool>("IsDeliveryInfoEnabled", true); }
        }

        public uint NumberOfLinesOnDocumentEnd
        {
            // Falls back to the constructor value, which is 0 unless an initializer passes
            // another, such as 4 for the TM220.
            get { return settings.GetAsOrDefault<uint>("NumberOfLinesOnDocumentEnd", defaultNumberOfLinesOnDocumentEnd); }
        }

        public bool IsOpenDrawerEnabled
        {
            get { return settings.GetAsOrDefault<bool>("IsOpenDrawerEnabled"); }
        }

        public bool UseCondensedFont
        {
            get { return settings.GetAsOrDefault<bool>("UseCondensedFont"); }
        }

        public uint CharactersPerLine
        {
            get
            {
                // Zero counts as unset, so a stored 0 yields the fallback instead of a zero-width
                // line.
                if (!settings.TryGetAs<uint>("CharactersPerLine", out var settingsValue) || settingsValue == 0)
                {
                    return defaultCharactersPerLine;
                }

                return settingsValue;
            }
        }

        public string EncodingName
        {
            get
            {
                // A missing or empty name falls back to "ibm852".
                if (!settings.TryGetAs<string>("EncodingName", out var settingsValue) || String.IsNullOrEmpty(settingsValue))
                {
                    return DefaultEncodingName;
                }

                return settingsValue;
            }
        }

        public uint CodePageTableNumber
        {
            get
            {
                // As a uint, the value cannot be negative, so only a missing setting or 0 falls
                // back to 18.
                if (!settings.TryGetAs<uint>("CodePageTableNumber", out var settingsValue) || settingsValue <= 0)
                {
                    return DefaultCodePageTableNumber;
                }

                return settingsValue;
            }
        }

        public bool IsLogoEnabled
        {
            get { return settings.GetAsOrDefault<bool>("IsLogoEnabled"); }
        }

        public byte LogoMemoryAddress
        {
            get { return settings.GetAsOrDefault<byte>("LogoMemoryAddress"); }
        }

        public bool IsLogoDoubleWidthEnabled
        {
            get { return settings.GetAsOrDefault<bool>("IsLogoDoubleWidthEnabled"); }
        }

        public bool IsLogoDoubleHeightEnabled
        {
            get { return settings.GetAsOrDefault<bool>("IsLogoDoubleHeightEnabled"); }
        }

        public Encoding Encoding
        {
            // Looked up by name on every access; DocumentBuilderBase calls it once and keeps the
            // result.
            get { return Encoding.GetEncoding(EncodingName); }
        }

        private const string DefaultEncodingName = "ibm852";

        private const uint DefaultCodePageTableNumber = 18;
    }
}
