using CyroRex.EscPos;

namespace EscPosRendering
{
	/// <summary>
	///   Contains cash drawer options.
	/// </summary>
	internal class DrawerSettings : IDeepCloneable<DrawerSettings>, IDeepCloneable
	{
		/// <summary>
		///   Initializes a new instance of the <see cref="DrawerSettings" /> class.
		/// </summary>
		/// <param name="canOpenDrawer">A value indicating whether cash drawer can be opened.</param>
		/// <param name="drawerConnectorPin">The drawer connector pin.</param>
		public DrawerSettings(bool canOpenDrawer, DrawerConnector drawerConnectorPin)
		{
			OpenDrawer = canOpenDrawer;
			Connector = drawerConnectorPin;
		}

		/// <summary>
		///   A value indicating whether cash drawer can be opened.
		/// </summary>
		public bool OpenDrawer { get; }

		/// <summary>
		///   The drawer connector pin.
		/// </summary>
		public DrawerConnector Connector { get; }

		/// <inheritdoc />
		public DrawerSettings DeepClone()
		{
			// All members are value types, so this copy shares no state with the original.
			return new DrawerSettings(OpenDrawer, Connector);
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
	}
}
