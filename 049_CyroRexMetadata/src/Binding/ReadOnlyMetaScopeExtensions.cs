/*
 * Turns a read-only metadata scope into a typed list by calling the generic ToList helpers and
 * supplying GetChildren as the way to walk the scope's children. The overloads differ only in how
 * each element is produced: a factory over MetaValue, a new()-constructible IMetaBindable type, or
 * an IMetaBinder for the element type.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Metadata.Binding
{
	public static class ReadOnlyMetaScopeExtensions
	{
		/// <summary>
		/// Forwards straight to the helper with no Guard check of its own.
		/// </summary>
		public static List<TElement> ToList<TElement>(this IReadOnlyMetaScope self, Func<MetaValue, TElement> elementFactory)
			=> ReadOnlyMetaScopeOfTValueExtensions.ToList(self, elementFactory);

		public static List<TElement> ToList<TElement>(this IReadOnlyMetaScope self)
			where TElement : class, IMetaBindable, new()
		{
			Guard.IsNotNull(self, nameof(self));

			return self.ToList<IReadOnlyMetaScope, IReadOnlyMeta, MetaValue, TElement>(s => s.GetChildren());
		}

		public static List<TElement> ToList<TElement>(this IReadOnlyMetaScope self, IMetaBinder<TElement> binder)
			where TElement : class, new()
		{
			Guard.IsNotNull(self, nameof(self));

			return self.ToList<IReadOnlyMetaScope, IReadOnlyMeta, MetaValue, TElement>(s => s.GetChildren(), binder);
		}
	}
}
