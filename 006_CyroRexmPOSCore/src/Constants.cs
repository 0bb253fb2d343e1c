/*
 * Shared constants: environment name strings matching the Envs member names, a payment type count,
 * and an internal lock wait timeout.
 */
using CyroRex.Math;

namespace CyroRex.mPOS.Core
{
    public static class Constants
    {
        public const string EnvNameCashRegister = "CashRegister";
        public const string EnvNamePDA = "PDA";
        public const string EnvNameBackOffice = "BackOffice";
        public const string EnvNameTool = "Tool";

        public const int PaymentTypesCount = 10;

        internal const int ResourceLockWaitTimeout = 10000;
    }
}
