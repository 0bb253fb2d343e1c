/*
 * Short SKU keys for license features; each string equals its member name.
 */
using System;

namespace CyroRex.Portos.Core.Models
{
    public static class ProductLicenseFeatureProductSkus
    {
        public const String DKPs = "DKPs";

        public const String MaxDeviceCount = "MaxDeviceCount";
    }
}
