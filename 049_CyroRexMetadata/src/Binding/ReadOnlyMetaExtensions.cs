/*
 * Checks that a read-only metadata object and an IMetaBindable target are non-null, then passes
 * the metadata to that target's Bind.
 */
using CommunityToolkit.Diagnostics;

namespace CyroRex.Metadata.Binding
{
	public static class ReadOnlyMetaExtensions
	{
		public static void BindTo<T>(this IReadOnlyMeta self, T o) where T : IMetaBindable
		{
			Guard.IsNotNull(self, nameof(self));
			Guard.IsNotNull(o, nameof(o));

			o.Bind(self);
		}
	}
}
