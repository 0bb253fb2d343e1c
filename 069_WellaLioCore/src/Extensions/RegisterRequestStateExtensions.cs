/*
 * Reports whether a register request, or a register state, has reached an end state. For both
 * enums, only Processed, Canceled and Faulted count as finished, and every other value counts as
 * still in progress.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio.Core.Extensions
{
    public static class RegisterRequestStateExtensions
    {
        public static Boolean IsFinished(this RegisterRequestState self) => self == RegisterRequestState.Processed ||
                                                                            self == RegisterRequestState.Canceled ||
                                                                            self == RegisterRequestState.Faulted;

        public static Boolean IsFinished(this RegisterState self) => self == RegisterState.Processed ||
                                                                     self == RegisterState.Canceled ||
                                                                     self == RegisterState.Faulted;
    }
}
