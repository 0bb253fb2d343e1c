namespace CyroRex.Portos.Core.Interfaces
{
    /// <summary>
    /// Options of <see cref="ILicenseManager.GetLicenseAsync(GetLicenseOptions, System.Threading.CancellationToken)"/>.
    /// </summary>
    public sealed class GetLicenseOptions
    {
    }
}
