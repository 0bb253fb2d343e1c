/*
 * Lets raw metadata fill a bindable object with the call reversed: both arguments are
 * null-checked, then the object's own Bind runs.
 */
using CommunityToolkit.Diagnostics;

namespace CyroRex.Metadata.Binding;

public static class ReadOnlyRawMetaExtensions
{
    public static void BindTo<T>(this IReadOnlyRawMeta self, T o)
        where T : IRawMetaBindable
    {
        Guard.IsNotNull(self);
        Guard.IsNotNull(o);

        o.Bind(self);
    }
}
