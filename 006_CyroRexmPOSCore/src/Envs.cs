/*
 * Bit-flag environments; each nonzero value is a distinct power of two.
 */
using System;

namespace CyroRex.mPOS.Core
{
    [Flags()]
    public enum Envs
    {
        None = 0,
        Unknown = 1,
        CashRegister = 2,
        PDA = 4,
        BackOffice = 8,
        Tool = 16
    }
}
