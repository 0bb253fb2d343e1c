/*
 * Fluent builder that collects licence request fields into one ProductLicenceRequestData and turns
 * it into a ProductLicenceRequest with Build. Each method returns the builder for chaining. Fields
 * never set keep their defaults: certificate ID 0, device count 0 and empty lists.
 */
namespace CyroRex.mPOS.Core.Interfaces
{
    public sealed class ProductLicenceRequestBuilder
    {
        private readonly ProductLicenceRequestData data;

        public ProductLicenceRequestBuilder()
        {
            this.data = new ProductLicenceRequestData();
        }

        public ProductLicenceRequestBuilder SetCertificateId(uint certificateId)
        {
            this.data.CertificateId = certificateId;
            return this;
        }

        public ProductLicenceRequestBuilder AddDKP(params string[] dkps)
        {
            // Appends rather than replaces, so repeated calls accumulate and duplicates are kept;
            // a null array makes List.AddRange throw ArgumentNullException.
            this.data.DKPs.AddRange(dkps);
            return this;
        }

        public ProductLicenceRequestBuilder AddModule(params string[] moduleNames)
        {
            this.data.Modules.AddRange(moduleNames);
            return this;
        }

        public ProductLicenceRequestBuilder SetMaxDevicesCount(byte maxDevicesCount)
        {
            this.data.MaxDevicesCount = maxDevicesCount;
            return this;
        }

        public ProductLicenceRequest Build()
        {
            // Every call builds from the same data instance this builder keeps filling.
            return new ProductLicenceRequest(this.data);
        }
    }
}
