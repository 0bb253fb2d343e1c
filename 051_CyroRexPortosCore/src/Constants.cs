/*
 * Shared names for the four runtime environments, a payment type count, an internal lock wait
 * timeout and one shared empty read-only string collection.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.Portos.Core;

public static class Constants
{
    public const string EnvNameCashRegister = "CashRegister";

    public const string EnvNamePDA = "PDA";

    public const string EnvNameBackOffice = "BackOffice";

    public const string EnvNameTool = "Tool";

    public const int PaymentTypesCount = 10;

    internal const int ResourceLockWaitTimeout = 10_000;

    internal static readonly IReadOnlyCollection<string> EmptyReadOnlyStringCollection = Array.AsReadOnly(new string[0]);
}
