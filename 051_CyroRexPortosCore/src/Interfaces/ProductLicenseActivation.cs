namespace CyroRex.Portos.Core.Interfaces
{
    /// <summary>
    /// An activation code with the licence request it was issued for (null when the code stands alone).
    /// </summary>
    public sealed class ProductLicenseActivation
    {
        public ProductLicenseActivation(string code, ProductLicenseRequest license)
        {
            Code = code;
            License = license;
        }

        public string Code { get; }

        public ProductLicenseRequest License { get; }
    }
}
