/*
 * Sends a fixed ASCII command and parses the reply as a plain ChduResult.
 */
using System.Text;

namespace CyroRex.GardaVio.Commands
{
    internal sealed class LockMemoryCommand : Command
    {
        protected override byte[] ComposeRequestCommand()
        {
            return Encoding.ASCII.GetBytes("!9981409");
        }
    }
}
