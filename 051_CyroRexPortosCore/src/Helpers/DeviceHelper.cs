/*
 * Maps between environment name strings and device model types in both directions. GetDeviceType
 * turns a name into one of four device types, and GetEnvName does the reverse, with its generic
 * overload just forwarding typeof(TDevice). Unknown input gives null both ways, so the two tables
 * stay inverse only if they are edited together.
 */
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.Helpers
{
    public static class DeviceHelper
    {
        public static Type? GetDeviceType(string envName)
        {
            // An empty string also throws ArgumentNullException, not only null.
            if (string.IsNullOrEmpty(envName))
            {
                throw new ArgumentNullException(nameof(envName));
            }

            // Matching is exact and case-sensitive, so "pda" falls to default and returns null.
            switch (envName)
            {
                case "CashRegister":
                    return typeof(CashRegisterDevice);

                case "PDA":
                    return typeof(PDADevice);

                case "BackOffice":
                    return typeof(BackOfficeDevice);

                case "Tool":
                    return typeof(ToolDevice);

                default:
                    return null;
            }
        }

        public static string? GetEnvName<TDevice>() where TDevice : DeviceBase
        {
            return GetEnvName(typeof(TDevice));
        }

        public static string? GetEnvName(Type deviceType)
        {
            // Compares exact types, so a subclass of CashRegisterDevice gets null.
            if (deviceType == typeof(CashRegisterDevice))
            {
                return "CashRegister";
            }

            if (deviceType == typeof(PDADevice))
            {
                return "PDA";
            }

            if (deviceType == typeof(BackOfficeDevice))
            {
                return "BackOffice";
            }

            if (deviceType == typeof(ToolDevice))
            {
                return "Tool";
            }

            return null;
        }
    }
}
