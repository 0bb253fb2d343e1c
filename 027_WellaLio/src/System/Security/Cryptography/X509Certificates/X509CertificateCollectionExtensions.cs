
namespace System.Security.Cryptography.X509Certificates;

using System.Linq;

using WellaLio;

/// <summary>
/// Predstavuje rozšírenia metód objektu <see cref="X509CertificateCollection"/>.
/// </summary>
public static class X509CertificateCollectionExtensions
{
    /// <summary>
    /// Funkcia, ktorá vyhľadá certifikát v objekte <see cref="X509CertificateCollection"/>.
    /// </summary>
    /// <param name="self"><see cref="X509CertificateCollection"/> instancia.</param>
    /// <param name="friendlyName">Názov certifikátu.</param>
    /// <returns>
    /// Returns nájdený objekt <see cref="X509Certificate2"/>.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// Predaný argument <paramref name="self"/> je <see langword="null"/>.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Certifikát nebol nájdený, alebo bolo nájdených viac certifikátov.
    /// </exception>
    public static X509Certificate2 GetCertificate(this X509CertificateCollection self, string? friendlyName)
    {
        if (self == null)
            throw new ArgumentNullException("self");

        // Cast throws if the collection holds a plain X509Certificate that is not an
        // X509Certificate2. The name comparison is exact and case-sensitive, and a null
        // friendlyName matches only certificates whose FriendlyName is null.
        var certificates = self.Cast<X509Certificate2>().Where(item => item.FriendlyName == friendlyName).ToList();
        // Ambiguity is checked before the empty case, so two certificates with the same name
        // always fail rather than one of them being picked arbitrarily.
        if (certificates.Count > 1)
            throw new InvalidOperationException(Resources.Found_Too_Many_Certificates_Error_Message_Prefix + friendlyName + Resources.Found_Too_Many_Certificates_Error_Message_Sufix);
        var certificate = certificates.FirstOrDefault();
        if (certificate == null)
            throw new InvalidOperationException("Certifikát s názvom '" + friendlyName + "' nebol nájdený.");
        return certificate;
    }
}
