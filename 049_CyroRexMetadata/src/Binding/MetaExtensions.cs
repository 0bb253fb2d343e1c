/*
 * Checks that both the metadata and the target are non-null with Guard, then hands the metadata to
 * the target's own Bind method.
 */
using CommunityToolkit.Diagnostics;

namespace CyroRex.Metadata.Binding
{
	public static class MetaExtensions
	{
		public static void BindTo<T>(this IMeta self, T o) where T : IMetaBindable
		{
			Guard.IsNotNull(self, nameof(self));
			Guard.IsNotNull(o, nameof(o));

			o.Bind(self);
		}
	}
}
