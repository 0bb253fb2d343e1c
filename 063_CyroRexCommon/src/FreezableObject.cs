/*
 * Base implementation of IFreezable that keeps a frozen flag and reports each change first through
 * the OnIsFrozenChanged hook and then through the IsFrozenChanged event.
 */
using System;

namespace CyroRex.Common
{
	public abstract class FreezableObject : IFreezable
	{
		#region Fields

		private bool isFrozen;

		#endregion Fields

		#region Public Events

		/// <summary>
		/// Starts with an empty handler, so raising it needs no null check.
		/// </summary>
		public virtual event EventHandler IsFrozenChanged = (r, s) => { };

		#endregion Public Events

		#region Public Properties

		public bool IsFrozen
		{
			get => isFrozen;
			private set
			{
				// Setting the current value again raises nothing, so freezing twice notifies only
				// once.
				if (isFrozen != value)
				{
					isFrozen = value;

					OnIsFrozenChanged(value);

					IsFrozenChanged(this, EventArgs.Empty);
				}
			}
		}

		#endregion Public Properties

		#region Members

		protected virtual void OnIsFrozenChanged(bool isFrozen)
		{
		}
		#endregion Members

		#region Instance Methods

		public void Freeze() =>
			IsFrozen = true;

		public void Unfreeze() =>
			IsFrozen = false;

		#endregion Instance Methods
	}
}
