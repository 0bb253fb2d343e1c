/*
 * Checks that the raw metadata and the target are non-null, then passes the raw metadata to the
 * target's Bind, which fills the target from it.
 */
using CommunityToolkit.Diagnostics;

namespace CyroRex.Metadata.Binding
{
	public static class RawMetaExtensions
	{
		public static void BindTo<T>(this IRawMeta self, T o) where T : IRawMetaBindable
		{
			Guard.IsNotNull(self, nameof(self));
			Guard.IsNotNull(o, nameof(o));

			o.Bind(self);
		}
	}
}
