/*
 * Maps the app's cash drawer pin setting to the ESC/POS library's drawer connector. Only Pin2 and
 * Pin5 are mapped; any other value throws NotImplementedException naming that pin.
 */
using System;
using CyroRex.EscPos;
using WellaLio.Core.Data;
using EscPos = CyroRex.EscPos;

namespace App.Receipts.Printing
{
	internal static class DrawerPinMapper
	{
		public static DrawerConnector ToConnector(this DrawerPin pin)
		{
      switch (pin)
      {
        case DrawerPin.Pin2:

          return EscPos.DrawerConnector.ConnectorPin2;

        case DrawerPin.Pin5:

          return EscPos.DrawerConnector.ConnectorPin5;

        default:

          throw new NotImplementedException(string.Format("Drawer pin {0} is not implemented.", pin));
      }
		}
	}
}
