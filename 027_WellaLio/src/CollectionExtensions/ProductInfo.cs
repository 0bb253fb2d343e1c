/*
 * Holds fixed identification constants for the device and decides which version strings are
 * supported. The checks compare against six values from Strings, not against the Version
 * constants. NormalizeVersion maps every supported version to the single value Strings.OX() and
 * returns any other input unchanged.
 */
using Messages;

namespace CollectionExtensions
{
    internal class ProductInfo
    {
        public const string ManufacturerName = "JM Systems, s.r.o.";

        public const string ProductName = "CHDU Lite";

        public const int VendorId = 1155;

        public const int ProductId = 0x00005740;

        public const string Version10 = "v1.0";

        public const string Version11 = "v1.1";

        public const string Version12 = "v1.2";

        public const string Version13 = "v1.3";

        public const string Version14 = "v1.4";

        public const string Version15 = "v1.5";

        public const string SupportedVersionRange = "v1.0 - v1.5";

        /// <summary>
        /// Lists the same six Strings values that IsSupportedVersion accepts, so a change to one
        /// list needs the same change in the other.
        /// </summary>
        public static readonly string[] SupportedVersions = new string[] { Strings.OU(), Strings.Ou(), Strings.OV(), Strings.Ov(), Strings.OW(), Strings.Ow() };

        public static bool IsSupportedVersion(string version)
        {
            bool result;
            // String equality here is ordinal and case-sensitive, so a version with different
            // casing or extra spaces counts as unsupported.
            if (!(version == Strings.OU()) && !(version == Strings.Ou()) && !(version == Strings.OV()) && !(version == Strings.Ov()) && !(version == Strings.OW()) && !(version == Strings.Ow()))
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }

        public static string NormalizeVersion(string version)
        {
            if (!IsSupportedVersion(version))
            {
                return version;
            }
            return Strings.OX();
        }
    }
}
