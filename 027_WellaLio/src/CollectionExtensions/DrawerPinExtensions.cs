/*
 * Maps the two supported drawer pins to their connector commands; any other pin value throws
 * NotImplementedException.
 */
using System;

using Messages;

using WellaLio;

using Protocol;
using WellaLio.Core.Data;

namespace CollectionExtensions
{
    internal static class DrawerPinExtensions
    {
        public static PinCommand ToDrawerPinChannel(this DrawerPin pin)
        {
            switch (pin)
            {
                case DrawerPin.Pin2:
                    return PinCommand.ConnectorPin2;
                case DrawerPin.Pin5:
                    return PinCommand.ConnectorPin5;
                // Reached for values other than Pin2 and Pin5, including enum casts of undefined
                // values.
                default:
                    throw new NotImplementedException(Strings.LH());
            }
        }
    }
}
