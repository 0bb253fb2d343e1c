namespace CyroRex.Diff
{

	/// <summary>
	/// Defines a function that create a <see cref="Delta{TValue}"/> that
	/// includes collection delta of individual element.
	/// Use this when <typeparamref name="TElement"/> is not a <see cref="Delta{TValue}"/>,
	/// otherwise use <see cref="ListDeltaFactoryDelegate{TDelta, TMember, TElement, TElementDelta}"/>.
	/// </summary>
	/// <typeparam name="TDelta">Type of delta itself, normal <see cref="Delta{TValue}"/> or <see cref="ObjectDelta{T}"/>.</typeparam>
	/// <typeparam name="TMember">Type of member being compared.</typeparam>
	/// <typeparam name="TElement">Type of element of <typeparamref name="TMember"/> collection.</typeparam>
	/// <param name="status">Result of the delta.</param>
	/// <param name="newValue">New value of <typeparamref name="TMember"/>.</param>
	/// <param name="originalValue">Original value of <typeparamref name="TMember"/>.</param>
	/// <param name="collectionComparer">This value defines how is <c>IList</c> of collection element delta created.</param>
	/// <returns>An instance of <see cref="Delta{TValue}"/>.</returns>
	public delegate TDelta ListDeltaFactoryDelegate<TDelta, TMember, TElement>(
		DeltaState status,
		DeltaValue<TMember> newValue,
		DeltaValue<TMember> originalValue,
        CyroRex.Collections.Comparers.CollectionComparer<TElement>? collectionComparer = null)
		where TDelta : Delta<TMember>;



	/// <summary>
	/// Defines a function that create a <see cref="Delta{TValue}"/> that
	/// includes collection delta of individual element.
	/// Use this when nested <typeparamref name="TElement"/> is a <see cref="Delta{TValue}"/>.
	/// </summary>
	/// <typeparam name="TDelta">Type of delta itself, normal <see cref="Delta{TValue}"/> or <see cref="ObjectDelta{T}"/>.</typeparam>
	/// <typeparam name="TMember">Type of member being compared.</typeparam>
	/// <typeparam name="TElement">Type of element of <typeparamref name="TMember"/> collection.</typeparam>
	/// <typeparam name="TElementDelta">Type of element delta, normal <see cref="Delta{TValue}"/> or <see cref="ObjectDelta{T}"/>.</typeparam>
	/// <param name="status">Result of the delta.</param>
	/// <param name="newValue">New value of <typeparamref name="TMember"/>.</param>
	/// <param name="originalValue">Original value of <typeparamref name="TMember"/>.</param>
	/// <param name="elementDeltaFactory">This value defines how is <see cref="Delta{TValue}"/> for nested <typeparamref name="TElement"/> created.</param>
	/// <returns>An instance of <see cref="Delta{TValue}"/>.</returns>
	public delegate TDelta ListDeltaFactoryDelegate<TDelta, TMember, TElement, TElementDelta>(
		DeltaState status,
		DeltaValue<TMember> newValue,
		DeltaValue<TMember> originalValue,
		DeltaFactoryDelegate<TElementDelta, TElement> elementDeltaFactory,
        System.Collections.Generic.IEqualityComparer<TElement>? equalityComparer = null)
		where TDelta : Delta<TMember>
		where TElementDelta : Delta<TElement>;
}
