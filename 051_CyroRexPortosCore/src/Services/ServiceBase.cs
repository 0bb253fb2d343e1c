/*
 * Declares an empty abstract base class with a parameterless constructor.
 */
namespace CyroRex.Portos.Core.Services
{
    public abstract class ServiceBase
    {
        public ServiceBase()
        {
        }
    }
}
