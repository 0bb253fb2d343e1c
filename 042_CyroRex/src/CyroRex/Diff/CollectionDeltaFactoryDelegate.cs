using System;

namespace CyroRex.Diff
{

	/// <summary>
	/// Defines a function that create a <see cref="Delta{TValue}"/> that
	/// includes nested delta of <typeparamref name="TElement"/> for individual
	/// element.
	/// </summary>
	/// <typeparam name="TDelta">Type of delta itself, normal <see cref="Delta{TValue}"/> or <see cref="ObjectDelta{T}"/>.</typeparam>
	/// <typeparam name="TMember">Type of member being compared.</typeparam>
	/// <typeparam name="TElement">Type of element of <typeparamref name="TMember"/> collection.</typeparam>
	/// <param name="status">Result of the delta.</param>
	/// <param name="newValue">New value of <typeparamref name="TMember"/>.</param>
	/// <param name="originalValue">Original value of <typeparamref name="TMember"/>.</param>
	/// <param name="elementEqualityComparer">Optionally used comparer for elements of <typeparamref name="TMember"/> collection.</param>
	/// <returns>An instance of <see cref="Delta{TValue}"/>.</returns>
	public delegate TDelta CollectionDeltaFactoryDelegate<TDelta, TMember, TElement>(
		DeltaState status,
		DeltaValue<TMember> newValue,
		DeltaValue<TMember> originalValue,
        CyroRex.Collections.Comparers.CollectionComparer<TElement>? elementEqualityComparer = null)
		where TDelta : Delta<TMember>;
}
