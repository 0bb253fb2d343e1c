/*
 * Declares a generic contract for objects that carry an Id of type T, which can be read and
 * written.
 */
#nullable enable
namespace Commands
{
	internal interface IIdentifiable<T>
	{
		T Id { get; set; }
	}
}
