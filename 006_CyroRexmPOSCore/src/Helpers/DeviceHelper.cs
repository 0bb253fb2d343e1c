/*
 * Translates between environment name strings and device model types in both directions, pairing
 * "CashRegister", "PDA", "BackOffice" and "Tool" with their device classes. Names are matched
 * exactly and case-sensitively, and types by exact equality. Anything unrecognised yields null
 * rather than an exception.
 */
using System;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Helpers
{
    public static class DeviceHelper
    {
        public static Type GetDeviceType(string envName)
        {
            // Only a null or empty name throws; an unknown non-empty name, including one that
            // differs only in case, returns null.
            if (string.IsNullOrEmpty(envName))
            {
                throw new ArgumentNullException(nameof(envName));
            }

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
        
        public static string GetEnvName<TDevice>() where TDevice : DeviceBase
        {
            return GetEnvName(typeof(TDevice));
        }

        /// <summary>
        /// A subclass of a listed device type, or a null type, matches no branch and returns null.
        /// </summary>
        public static string GetEnvName(Type deviceType)
        {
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
