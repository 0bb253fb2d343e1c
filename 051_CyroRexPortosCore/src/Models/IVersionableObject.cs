/*
 * Adds SetVersion to IVersionedObject, so the version can be written as well as read.
 */
namespace CyroRex.Portos.Core.Models
{
    public interface IVersionableObject : IVersionedObject
    {
		void SetVersion(int version);
	}
}
