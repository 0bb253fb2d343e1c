/*
 * Defines an exception that carries a ChduErrorCode alongside its message. The constructors chain
 * into the two that set Code, one with an inner exception and one without. A constructor given no
 * message gets fixed Slovak text for its code from CreateMessage. One given no code uses
 * ChduErrorCode.Uknnown.
 */
using System;

namespace CyroRex.GardaVio.Exceptions
{
    public class ChduException : Exception
    {
        public ChduException() : this(ChduErrorCode.Uknnown)
        { }

        /// <summary>
        /// The message is derived from the code, so new ChduException(ChduErrorCode.CtsError) gets
        /// the CTS text from CreateMessage.
        /// </summary>
        public ChduException(ChduErrorCode code) : this(code, CreateMessage(code))
        { }

        public ChduException(string message) : this(ChduErrorCode.Uknnown, message)
        { }

        public ChduException(ChduErrorCode code, string message) : base(message)
        {
            Code = code;
        }

        public ChduException(string message, Exception innerException) : this(ChduErrorCode.Uknnown, message, innerException)
        { }

        public ChduException(ChduErrorCode code, string message, Exception innerException) : base(message, innerException)
        {
            Code = code;
        }

        /// <summary>
        /// Code is get-only, so it can only be set by the constructors.
        /// </summary>
        public ChduErrorCode Code { get; }

        private static string CreateMessage(ChduErrorCode code)
        {
            switch (code)
            {
                case ChduErrorCode.CommandTimeOut: return "Príkaz neprišiel v stanovenom čase.";
                case ChduErrorCode.DataBlockTimeOut: return "Dátový blok neprišiel v stanovenom čase.";
                case ChduErrorCode.BadCommand: return "Neznámy príkaz.";
                case ChduErrorCode.ArgumentOutOfRange: return "Parameter mimo povolený rozsah.";
                case ChduErrorCode.InvalidArgument: return "Nesprávny parameter.";
                case ChduErrorCode.CtsError: return "CTS chyba.";
                case ChduErrorCode.StorageLocked: return "Úložisko je uzamknuté v režime pre čítanie.";
                // Uknnown and any code without its own case fall through to this generic text.
                default: return "Neznáma chyba.";
            }
        }
    }
}
