/*
 * Drawer connector choice; OpenDrawer sends ConnectorPin2 as 0 and ConnectorPin5 as 1.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.EscPos;

[SuppressMessage("ReSharper", "InconsistentNaming")]
public enum DrawerConnector
{
    ConnectorPin2,
    ConnectorPin5
}
