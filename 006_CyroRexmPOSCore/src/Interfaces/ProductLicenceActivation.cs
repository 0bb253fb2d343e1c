/*
 * Pairs an activation code with the licence request it activates; both are required, so null
 * throws ArgumentNullException, and neither can be replaced after construction.
 */
using System;

namespace CyroRex.mPOS.Core.Interfaces
{
    public sealed class ProductLicenceActivation
    {
        public ProductLicenceActivation(string activationCode, ProductLicenceRequest licenceRequest)
        {
            this.Code = activationCode ?? throw new ArgumentNullException(nameof(activationCode));
            this.Licence = licenceRequest ?? throw new ArgumentNullException(nameof(licenceRequest));
        }

        public string Code { get; }
        public ProductLicenceRequest Licence { get; }
    }
}
