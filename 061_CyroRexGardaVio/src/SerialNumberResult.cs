/*
 * Parses the eight-byte serial-number reply: byte 2 reports CTS flow control and bytes 4 to 7 hold
 * the serial number.
 */
using CyroRex.GardaVio.Helpers;
using System;
    
namespace CyroRex.GardaVio {
    public sealed class SerialNumberResult : ChduResult {
        public SerialNumberResult(ChduMessage message) : base(message) {
            if (message.Length != 8) {
                throw new InvalidOperationException($"Odpoveď na vyčítanie sériového čísla do úložiska má nesprávny formát. Očakávaná dĺžka odpovede (8) sa nezhoduje s prijatou dĺžkou odpovede ({message.Length}).") {
                    Data = {{"message", BitConverter.ToString(message)}}
                };
            }
        }

        /// <summary>
        /// Compares with the number 1, not the character '1' that ChduStatus uses for printer
        /// readiness.
        /// </summary>
        public bool CtsFlowControlEnabled => Message[2] == 1;

        public uint SerialNumber
        {
            get
            {
                uint raw = BitConverter.ToUInt32(Message, 4);
                return EndiannessConverter.FromLittleEndian(raw);
            }
        }
    }
}
