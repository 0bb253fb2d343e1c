/*
 * Signals that the device rejected a command, keeping its ChduErrorCode in Code. Constructors
 * without a code fall back to Uknnown, and those without a message build one from the code through
 * CreateMessage, so ChduResult.ThrowOnError yields a localized text for the device's code.
 */
using System;

namespace CyroRex.GardaVio {
    public class GardaVioCommandFailedException : GardaVioException {

        public GardaVioCommandFailedException()
            : this(ChduErrorCode.Uknnown) { }

        public GardaVioCommandFailedException(ChduErrorCode code)
            : this(code, CreateMessage(code)) { }

        public GardaVioCommandFailedException(string message)
            : this(ChduErrorCode.Uknnown, message) { }

        /// <summary>
        /// The other constructors funnel into this one or the inner-exception variant, so Code is
        /// always set.
        /// </summary>
        public GardaVioCommandFailedException(ChduErrorCode code, string message)
            : base(message) {
            this.Code = code;
        }

        public GardaVioCommandFailedException(string message, Exception innerException)
            : this(ChduErrorCode.Uknnown, message, innerException) { }

        public GardaVioCommandFailedException(ChduErrorCode code, string message, Exception innerException)
            : base(message, innerException) {
            this.Code = code;
        }

        public ChduErrorCode Code { get; }

        /// <summary>
        /// Maps each known code to a fixed Slovak message; any other code, including Uknnown, gets
        /// the generic unknown-error text.
        /// </summary>
        private static string CreateMessage(ChduErrorCode code) {
            switch(code) {
                case ChduErrorCode.CommandTimeOut:
                    return "Príkaz neprišiel v stanovenom čase.";
                case ChduErrorCode.DataBlockTimeOut:
                    return "Dátový blok neprišiel v stanovenom čase.";
                case ChduErrorCode.BadCommand:
                    return "Neznámy príkaz.";
                case ChduErrorCode.ArgumentOutOfRange:
                    return "Parameter mimo povolený rozsah.";
                case ChduErrorCode.InvalidArgument:
                    return "Nesprávny parameter.";
                case ChduErrorCode.CtsError:
                    return "CTS chyba.";
                case ChduErrorCode.StorageLocked:
                    return "Úložisko je uzamknuté v režime pre čítanie.";
                default:
                    return "Neznáma chyba.";
            }
        }

    }

}
