/*
 * Pairs a positive number with a non-null label, which may be empty; a zero number or a null label
 * is rejected.
 */
using System;

namespace EscPosRendering
{
	internal sealed class NumberedLabel
	{
		private readonly uint id;
		private readonly string name;

		public NumberedLabel(uint id, string name)
		{
			if (id == 0)
				throw new ArgumentOutOfRangeException(nameof(id));
			this.id = id;
			this.name = name ?? throw new ArgumentNullException(nameof(name));
		}

		public uint Number => this.id;

		public string Label => this.name;
	}
}
