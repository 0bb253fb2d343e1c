/*
 * Flag values are powers of two, so they can be OR-combined; None is zero.
 */
using System;

namespace CyroRex.Portos.Core
{
    [Flags]
    public enum Envs
    {
        None = 0,
        System = 1,
        CashRegister = 2,
        PDA = 4,
        BackOffice = 8,
        Tool = 16
    }
}
