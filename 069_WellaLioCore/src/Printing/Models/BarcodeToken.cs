/*
 * Describes a barcode print element whose settings live as strings in a key/value map owned by the
 * Token base class. Create checks that the content is not empty, and stores the content and type.
 * It adds the HRI position, height and element width only when each is supplied, so absent
 * settings leave no key at all. The typed properties read those strings back. Content comes back
 * as text. Type, HriPosition and ElementWidth are parsed as enums. Height is parsed as a byte. A
 * value that is missing or unparsable yields null rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using WellaLio.Core.Extensions;
using VatRates;

namespace WellaLio.Core.Printing.Models
{
    /// <summary>
    /// Reads and writes its settings only through the string map that the Token base holds, under
    /// the key names below.
    /// </summary>
    public sealed class BarcodeToken : Token
    {
        internal const string BarcodeKind = @"barcode";

        private const string ContentName = @"content";
        private const string TypeName = @"type";
        private const string HriPositionName = @"hriPosition";
        private const string ElementWidthName = @"elementWidth";
        private const string HeightName = @"height";

        internal BarcodeToken(IReadOnlyDictionary<string, string> values)
            : base(BarcodeKind, values)
        {
        }

        public string Content => GetValueOrDefault(ContentName);

        public BarcodeType? Type => TryGetEnumValue<BarcodeType>(TypeName);

        public BarcodeHriPosition? HriPosition => TryGetEnumValue<BarcodeHriPosition>(HriPositionName);

        public BarcodeElementWidth? ElementWidth => TryGetEnumValue<BarcodeElementWidth>(ElementWidthName);

        public byte? Height
        {
            get
            {
                // Null covers both a missing key and text that is not a byte in 0–255; for
                // example, a stored "300" fails byte.TryParse and reads as null.
                if (!TryGetValue(HeightName, out string str) || !byte.TryParse(str, out byte number))
                {
                    return null;
                }
                return number;
            }
        }

        public static BarcodeToken Create(
            string content,
            BarcodeType type,
            BarcodeHriPosition? hriPosition = null,
            byte? height = null,
            byte? elementWidth = null)
        {
            if (string.IsNullOrEmpty(content))
            {
                // The parameter name is reported as "content", the same key used in the map.
                throw new System.ArgumentException(@"An argument cannot be empty or null.", ContentName);
            }

            Dictionary<string, string> dictionary = new Dictionary<string, string>
            {
                [ContentName] = content,
                [TypeName] = type.ToString()
            };

            if (hriPosition.HasValue)
            {
                // Nullable ToString gives the enum member name here, matching what the Type entry
                // stores via type.ToString().
                dictionary.Add(HriPositionName, hriPosition.ToString());
            }
            if (height.HasValue)
            {
                dictionary.Add(HeightName, height.Value.ToInvariantString());
            }
            if (elementWidth.HasValue)
            {
                dictionary.Add(ElementWidthName, elementWidth.Value.ToInvariantString());
            }

            return new BarcodeToken(dictionary);
        }
    }
}
