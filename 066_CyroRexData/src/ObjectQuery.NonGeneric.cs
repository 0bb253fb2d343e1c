/*
 * Abstract query whose equality each subclass defines; Equals(object) hands non-queries to it as
 * null, and Empty always returns one shared EmptyObjectQuery instance.
 */
using System;

namespace CyroRex.Data
{
	public abstract class ObjectQuery : IEquatable<ObjectQuery>
	{
		private static readonly ObjectQuery emptyQuery = new EmptyObjectQuery();

		public abstract bool Equals(ObjectQuery other);

		public static ObjectQuery Empty
		{
			get { return emptyQuery; }
		}

		public override bool Equals(object obj)
			=> Equals(obj as ObjectQuery);

		public override int GetHashCode()
			=> base.GetHashCode();
	}
}
