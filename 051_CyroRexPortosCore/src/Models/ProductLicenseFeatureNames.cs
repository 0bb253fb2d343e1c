/*
 * Descriptive text constants for license features, sharing member names with the SKU constants in
 * ProductLicenseFeatureProductSkus.
 */
using System;

namespace CyroRex.Portos.Core.Models
{
    public static class ProductLicenseFeatureNames
    {
        public const String DKPs = "Zoznam kódov on-line registračných pokladníc";

        public const String MaxDeviceCount = "Maximálny počet súčasne pripojiteľných zariadení.";
    }
}
