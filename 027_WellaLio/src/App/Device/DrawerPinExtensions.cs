/*
 * Converts the app's DrawerPin value to the ESC/POS library's DrawerConnector. Only Pin2 and Pin5
 * are mapped, and any other value throws NotImplementedException.
 */
using WellaLio;
using CyroRex.EscPos;
using System;
using WellaLio.Core.Data;

namespace App.Device
{
    internal static class DrawerPinExtensions
    {
        public static DrawerConnector ToDrawerConnector(this DrawerPin pin)
        {
            var connector = pin switch
            {
                DrawerPin.Pin2 => DrawerConnector.ConnectorPin2,
                DrawerPin.Pin5 => DrawerConnector.ConnectorPin5,
                _ => throw new NotImplementedException()
            };

            return connector;
        }
    }
}
