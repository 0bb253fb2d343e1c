namespace CyroRex.Diff
{
	/// <summary>
	/// Defines equivalency state of compared values.
	/// </summary>
	public enum DeltaState
	{
		/// <summary>
		/// The compared values are matching.
		/// </summary>
		Unchanged,

		/// <summary>
		/// The original value is <c>null</c> and the new value is not.
		/// </summary>
		Created,


		/// <summary>
		/// Compared values are different.
		/// </summary>
		Updated,


		/// <summary>
		/// The original value is not <c>null</c> and the new value is <c>null</c>.
		/// </summary>
		Deleted
	}

	
}
