/*
 * Holds an immutable pair of a visibility flag and a drawer connector, exposed as Enabled and
 * Connector. DeepClone builds a new instance from the same two values, and the untyped
 * IDeepCloneable method returns that same result.
 */
using CyroRex.EscPos;

namespace App.Receipts.Printing
{
  internal class DrawerConnectionSettings : IDeepCloneable<DrawerConnectionSettings>, IDeepCloneable
  {
    private readonly bool isVisible;
    private readonly DrawerConnector connector;

    public DrawerConnectionSettings(bool isVisible, DrawerConnector connector)
    {
      this.isVisible = isVisible;
      this.connector = connector;
    }

    public bool Enabled => isVisible;
    public DrawerConnector Connector => connector;

    public DrawerConnectionSettings DeepClone()
    {
      return new DrawerConnectionSettings(Enabled, Connector);
    }

    object IDeepCloneable.DeepClone()
    {
      return DeepClone();
    }
  }
}
