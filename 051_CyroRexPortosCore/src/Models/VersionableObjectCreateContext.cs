/*
 * Holds a plain settable version that starts at 0, unlike VersionableModel, which starts at 1.
 */
namespace CyroRex.Portos.Core.Models
{
    using System.ComponentModel.DataAnnotations;

    public abstract class VersionableObjectCreateContext : IVersionableObject
    {
        private int version = default;

        public void SetVersion(int version)
        {
            this.version = version;
        }

        public int GetVersion()
        {
            return this.version;
        }
    }
}
