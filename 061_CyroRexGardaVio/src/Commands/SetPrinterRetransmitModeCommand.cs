/*
 * Sets how the device handles received data with an 'S' 'R' command that carries the mode as six
 * ASCII digits in bytes 2 to 7.
 */
using System;
using System.Text;

namespace CyroRex.GardaVio.Commands
{
    internal sealed class SetPrinterRetransmitModeCommand : Command
    {
        private readonly ChduPrinterRetransmitMode retransmitMode;

        public SetPrinterRetransmitModeCommand(ChduPrinterRetransmitMode retransmitMode)
        {
            this.retransmitMode = retransmitMode;
        }

        protected override byte[] ComposeRequestCommand()
        {
            string dataString = ((int) retransmitMode).ToInvariantString("D6");
            byte[] dataBytes = Encoding.ASCII.GetBytes(dataString);

            var commandMessage = new byte[8];
            commandMessage[0] = (byte) 'S';
            commandMessage[1] = (byte) 'R';
            commandMessage[7] = (byte) retransmitMode;
            // This copy runs after byte 7 is set, so bytes 2 to 7 end up as the digits;
            // TreatAsCommand (4) gives "000004".
            Array.Copy(dataBytes, 0, commandMessage, 2, 6);

            return commandMessage;
        }
    }
}
