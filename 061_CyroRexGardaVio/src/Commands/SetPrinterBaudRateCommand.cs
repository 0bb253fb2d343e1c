/*
 * Sets a printer port's baud rate with an eight-byte 'S' command: byte 1 names the port, and bytes
 * 2 to 7 carry the rate as six ASCII digits.
 */
using System;
using System.Text;

namespace CyroRex.GardaVio.Commands
{
    internal sealed class SetPrinterBaudRateCommand : Command
    {
        private readonly ChduPrinterBaudRate baudRate;
        private readonly ChduPrinterPort port;

        public SetPrinterBaudRateCommand(ChduPrinterBaudRate baudRate, ChduPrinterPort port)
        {
            this.baudRate = baudRate;
            this.port = port;
        }

        protected override byte[] ComposeRequestCommand()
        {
            var commandMessage = new byte[8];
            commandMessage[0] = (byte) 'S';
            commandMessage[1] = (byte) port;

            // D6 pads with zeros, so 9600 becomes "009600" and 115200 stays "115200", always six
            // characters.
            var baudRateString = ((int) baudRate).ToInvariantString("D6");
            Array.Copy(Encoding.ASCII.GetBytes(baudRateString), 0, commandMessage, 2, 6);

            return commandMessage;
        }
    }
}
