/*
 * Builds a signature string for either a licence request or an issued licence, using two
 * overloads.
 */
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;


namespace CyroRex.mPOS.Licence
{
    internal interface ILicenceSignatureProvider
    {
        string CreateSignature(ProductLicenceRequest licenceRequest);
        string CreateSignature(ProductLicence licenceRequest);
    }
}
