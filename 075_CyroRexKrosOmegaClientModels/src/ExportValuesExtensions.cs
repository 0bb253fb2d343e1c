/*
 * Formats values as export text: booleans as 1 or 0, dates as day.month.year with two-digit day
 * and month, enums via their required ExportValueAttribute.
 */
using System;
using CyroRex.KrosOmegaClient.Attributes;

namespace CyroRex.KrosOmegaClient.Models
{
    internal static class ExportValuesExtensions
    {
        public static string ToExportString(this bool value)
        {
            return (value) ? "1" : "0";
        }


        public static string ToExportString(this DateTime value)
        {
            return value.ToString("dd.MM.yyyy");
        }


        public static string ToExportString(this Enum value)
        {
            return value.GetAttribute<ExportValueAttribute>().ExportValue;
        }
    }
}
