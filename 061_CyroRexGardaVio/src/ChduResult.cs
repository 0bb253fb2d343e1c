/*
 * Base for every parsed device reply. It requires at least eight bytes and treats an 'E' in byte 0
 * as an error whose code sits in byte 1. Subclasses add stricter length checks and field readers
 * on the protected Message.
 */
using System;
using CyroRex.GardaVio.Helpers;

namespace CyroRex.GardaVio {

    public class ChduResult {

        internal ChduResult(ChduMessage message) {
            if (message == null) {
                throw new ArgumentNullException(nameof (message));
            }

            // Shorter replies throw, with the reply bytes as hex in the exception's Data under
            // "message".
            if(message.Length < 8)
                throw new InvalidOperationException($"Odpoveď z dátového úložiska nie je v správnom formáte. Očakávaných aspoň 8 znakov, vyčítaných {message.Length}") {Data = {{"message",BitConverter.ToString(message)}}};

            this.Message = message;
        }

        protected ChduMessage Message { get; }

        public virtual bool HasError => this.Message[0] == (byte) 'E';

        public virtual ChduErrorCode GetErrorCode() {
            if(!this.HasError)
                throw new InvalidOperationException("Cannot retrieve error code on instance that is not in error state.");

            return (ChduErrorCode) this.Message[1];
        }

        /// <summary>
        /// Turns an error reply into GardaVioCommandFailedException carrying the decoded code;
        /// HasError and GetErrorCode are virtual, so subclasses may map other states.
        /// </summary>
        public void ThrowOnError() {
            if(this.HasError) {
                throw new GardaVioCommandFailedException(this.GetErrorCode());
            }
        }

    }

}
