/*
 * Button flags with values 1, 2 and 4; All is -1, with every bit set, so it includes each flag.
 */
using System;

namespace CyroRex.Portos.Link.Infrastructure.Services
{
    [Flags]
    public enum ConfirmationButtons
    {
        Cancel = 1 << 0, 
        Yes = 1 << 1, 
        No = 1 << 2, 
        
        All = -1
    }
}
