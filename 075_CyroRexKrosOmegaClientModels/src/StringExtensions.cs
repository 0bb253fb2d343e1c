/*
 * Shortens a string to at most maxLength characters, keeping its start; a shorter string keeps its
 * full content.
 */
using System;

namespace CyroRex.KrosOmegaClient.Models
{
    internal static class StringExtensions
    {
        public static string Crop(this string self, uint maxLength) => self.Substring(0, Math.Min(self.Length, (int)maxLength));
    }
}
