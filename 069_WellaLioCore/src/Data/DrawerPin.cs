/*
 * Selects the drawer pin: Pin2 is 0x00 and Pin5 is 0x01.
 */
namespace WellaLio.Core.Data
{
    public enum DrawerPin
    {
        Pin2 = 0x0,
        Pin5 = 0x01
    }
}
