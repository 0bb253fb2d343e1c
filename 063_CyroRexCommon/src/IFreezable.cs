/*
 * Contract for objects that can be switched between frozen and unfrozen, with an event that
 * reports each change.
 */
using System;

namespace CyroRex.Common
{
	public interface IFreezable
	{
		#region Public Events

		event EventHandler IsFrozenChanged;

		#endregion Public Events

		#region Public Properties

		Boolean IsFrozen { get; }

		#endregion Public Properties

		#region Instance Methods

		void Freeze();

		void Unfreeze();

		#endregion Instance Methods
	}
}
