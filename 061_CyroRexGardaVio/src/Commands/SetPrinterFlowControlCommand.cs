/*
 * Sets printer flow control with a 'V' 'T' command whose bytes 2 to 7 hold a six-digit ASCII flag,
 * and parses the reply as a plain ChduResult.
 */
using System;
using System.Text;

namespace CyroRex.GardaVio.Commands
{
    internal sealed class SetPrinterFlowControlCommand : Command
    {
        private readonly ChduPrinterFlowControlOptions options;

        public SetPrinterFlowControlCommand(ChduPrinterFlowControlOptions options)
        {
            this.options = options ?? throw new ArgumentNullException(nameof(options));
        }

        protected override byte[] ComposeRequestCommand()
        {
            var commandMessage = new byte[8];
            commandMessage[0] = (byte) 'V';
            commandMessage[1] = (byte) 'T';

            // The flag is inverted: ReadPrinterCts true sends "000000", and false sends "000001".
            string dataString = (options.ReadPrinterCts ? 0 : 1).ToInvariantString("D6");
            Array.Copy(Encoding.ASCII.GetBytes(dataString), 0, commandMessage, 2, 6);

            return commandMessage;
        }
    }
}
