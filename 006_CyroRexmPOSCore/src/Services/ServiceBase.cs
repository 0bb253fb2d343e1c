using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Validation;

namespace CyroRex.mPOS.Core.Services
{
    /// <summary>
    /// Base class for all services.
    /// </summary>
    public abstract class ServiceBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceBase" /> class.
        /// </summary>
        public ServiceBase()
        {

        }
    }
}
