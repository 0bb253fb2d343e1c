/*
 * Holds the JSON property name used as a type discriminator during serialization.
 */
using System;

namespace WellaLio.API.Application;

internal static class Constants
{
    internal static class Serialization
    {
        public const String JsonDiscriminatorPropertyName = "$type";
    }
}
