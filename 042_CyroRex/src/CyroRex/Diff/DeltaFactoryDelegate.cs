using System.Collections.Generic;

namespace CyroRex.Diff {
	/// <summary>
	/// Defines a function that creates a untyped <see cref="Delta"/>.
	/// </summary>
	/// <param name="state">Result of the delta.</param>
	/// <param name="newValue">New value.</param>
	/// <param name="originalValue">Original value.</param>
	/// <param name="valueEqualityComparer">Equality comparer for values.</param>
	/// <returns>An instance of <see cref="Delta"/>.</returns>
	public delegate Delta DeltaFactoryDelegate(
		DeltaState state,
		DeltaValue newValue,
		DeltaValue originalValue,
        IEqualityComparer<DeltaValue>? valueEqualityComparer = null);


	/// <summary>
	/// Defines a function that creates a typed <see cref="Delta{TValue}"/>.
	/// </summary>
	/// <typeparam name="TDelta">Type of delta itself, normal <see cref="Delta{TValue}"/> or <see cref="ObjectDelta{T}"/>.</typeparam>
	/// <typeparam name="TValue">Type of value being compared.</typeparam>
	/// <param name="state">Result of the delta.</param>
	/// <param name="newValue">New value.</param>
	/// <param name="originalValue">Original value.</param>
	/// <param name="valueEqualityComparer">Equality comparer for values.</param>
	/// <returns>An instance of <typeparamref name="TDelta"/>.</returns>
	public delegate TDelta DeltaFactoryDelegate<TDelta, TValue>(
		DeltaState state,
		DeltaValue<TValue> newValue,
		DeltaValue<TValue> originalValue,
        IEqualityComparer<TValue>? valueEqualityComparer = null)
		where TDelta: Delta<TValue>;


	/// <summary>
	/// Defines a function that creates a typed <see cref="Delta{TValue}"/>
	/// with custom <typeparamref name="T"/> type.
	/// </summary>
	/// <typeparam name="TDelta">Type of delta itself, normal <see cref="Delta{TValue}"/> or <see cref="ObjectDelta{T}"/>.</typeparam>
	/// <typeparam name="TValue">Type of value being compared.</typeparam>
	/// <typeparam name="T">Custom type for created <typeparamref name="TDelta"/>.</typeparam>
	/// <param name="state">Result of the delta.</param>
	/// <param name="newValue">New value.</param>
	/// <param name="originalValue">Original value.</param>
	/// <param name="valueEqualityComparer">Equality comparer for values.</param>
	/// <returns>An instance of <typeparamref name="TDelta"/>.</returns>
	public delegate TDelta DeltaFactoryDelegate<TDelta, TValue, T>(
		DeltaState state,
		DeltaValue<TValue> newValue,
		DeltaValue<TValue> originalValue,
        IEqualityComparer<TValue>? valueEqualityComparer = null)
		where TDelta : Delta<T>;

}
