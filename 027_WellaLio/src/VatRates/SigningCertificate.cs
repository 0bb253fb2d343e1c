using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using CommunityToolkit.Diagnostics;
using WellaLio;
using WellaLio.Core.Exceptions;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using RSACrypto = System.Security.Cryptography.RSA;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

namespace VatRates
{
    #nullable enable

    /// <summary>
    /// Represents a certificate with an optional private key.
    /// </summary>
    internal sealed class SigningCertificate
    {
        /// <summary>
        /// Shared by every instance; holds the RFC 2253 symbol table plus an entry for
        /// OrganizationIdentifier, so the Subject and Issuer strings show that attribute by name.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<DerObjectIdentifier, string> Symbols = CreateSymbols();

        private readonly CertificateFormat _kind;
        private readonly string? _alias;
        private readonly X509Certificate _certificate;
        private readonly AsymmetricKeyParameter? _privateKey;
        private readonly X500DistinguishedName _subjectName;
        private readonly string _subject;
        private readonly X500DistinguishedName _issuerName;
        private readonly string _issuer;
        private readonly string _serialNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="SigningCertificate"/> class.
        /// </summary>
        /// <param name="copy">An object to copy.</param>
        public SigningCertificate(SigningCertificate copy)
            : this(new CertificateData(copy))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SigningCertificate"/> class.
        /// </summary>
        /// <param name="bytes">An array of bytes to import.</param>
        public SigningCertificate(byte[] bytes)
            : this(Parse(bytes))
        {
        }

        /// <inheritdoc cref="SigningCertificate(byte[])" path="*[not(self::param)]"/>
        /// <param name="bytes">An array of bytes to import.</param>
        /// <param name="password">The password.</param>
        public SigningCertificate(byte[] bytes, SecureString password)
            : this(bytes, SecureStringHelper.ToString(password))
        {
        }

        /// <inheritdoc cref="SigningCertificate(byte[])" path="*[not(self::param)]"/>
        /// <param name="bytes">An array of bytes to import.</param>
        /// <param name="password">The password.</param>
        public SigningCertificate(byte[] bytes, string? password)
            : this(Parse(bytes, password))
        {
        }

        private SigningCertificate(CertificateData input)
        {
            Guard.IsNotNull(input, nameof(input));

            _kind = input.Kind;
            _alias = input.Alias;
            _certificate = input.Certificate;
            _privateKey = input.PrivateKey;

            // The string lists the RDNs in reverse of their encoded order and uses the names in
            // Symbols; SubjectName keeps the structured form.
            _subject = _certificate.SubjectDN.ToString(reverse: true, oidSymbols: Symbols);
            _subjectName = X509NameExtensions.ToDistinguishedName(_certificate.SubjectDN);

            _issuer = _certificate.IssuerDN.ToString(reverse: true, oidSymbols: Symbols);
            _issuerName = X509NameExtensions.ToDistinguishedName(_certificate.IssuerDN);

            // Hexadecimal with no leading zeros or prefix, for example serial 4096 becomes "1000".
            _serialNumber = _certificate.SerialNumber.ToString(radix: 16);
        }

        /// <summary>
        /// Exports the current object to the specified format and returns that data as a byte array.
        /// </summary>
        /// <param name="contentType">Format of the certificate.</param>
        /// <exception cref="NotSupportedException"><paramref name="contentType"/> was not a supported format.</exception>
        public byte[] GetEncoded(X509ContentType contentType)
        {
            // Only the bare certificate is encoded, so the private key is never part of this
            // output.
            if (contentType == X509ContentType.Cert)
            {
                return _certificate.GetEncoded();
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Exports the current object in its original format: an encoded certificate or a PKCS#12 container.
        /// </summary>
        public byte[] Export()
        {
            // Output follows how the object was loaded: a Raw certificate exports only the
            // certificate, even if a key was supplied.
            switch (_kind)
            {
                case CertificateFormat.Raw:
                    return _certificate.GetEncoded();

                case CertificateFormat.Pkcs12:
                    var builder = new Pkcs12StoreBuilder();
                    builder.SetUseDerEncoding(true);
                    var store = builder.Build();

                    // Store the certificate and private key.
                    string alias = _alias ?? _certificate.SubjectDN?.ToString() ?? string.Empty;
                    X509CertificateEntry[] chain = new X509CertificateEntry[] { new X509CertificateEntry(_certificate) };
                    AsymmetricKeyEntry key = new AsymmetricKeyEntry(_privateKey);
                    store.SetKeyEntry(alias, key, chain);

                    // Save the PKCS12 data into memory.
                    using (var stream = new System.IO.MemoryStream())
                    {
                        // The container is saved with an empty password, so Parse can read the
                        // result again without a password.
                        store.Save(stream, Array.Empty<char>(), new Org.BouncyCastle.Security.SecureRandom());
                        return stream.ToArray();
                    }

                default:
                    throw new NotSupportedException($"The current certificate had an unsupported kind '{_kind}'.");
            }
        }

        /// <summary>
        /// Exports the current object as a <see cref="X509Certificate2"/> object.
        /// </summary>
        /// <remarks>
        /// This method re-exports the certificate on a non-Windows OS.<br />
        /// See more in this issue: <see href="https://github.com/dotnet/runtime/issues/45680"/>.
        /// </remarks>
        internal X509Certificate2 ToX509Certificate2()
        {
            // On Windows the whole export, including the key for a PKCS#12 source, is loaded
            // directly. On other platforms the certificate is loaded alone and the RSA key is
            // attached with CopyWithPrivateKey.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return new X509Certificate2(Export());
            }

            byte[] certificateBytes = GetEncoded(X509ContentType.Cert);

            if (_privateKey is null)
            {
                return new X509Certificate2(certificateBytes);
            }

            // A private key that is not an RSA key in CRT form makes GetPrivateRsa throw
            // ArgumentException here.
            using var externalKey = GetPrivateRsa();
            return new X509Certificate2(certificateBytes).CopyWithPrivateKey(externalKey);
        }

        /// <summary>
        /// Gets the corresponding <see cref="RSACrypto"/> public key object.
        /// </summary>
        public RSACrypto GetPublicRsa()
        {
            // Only RSA public keys are accepted. The caller owns the returned RSA object and must
            // dispose it.
            if (_certificate.GetPublicKey() is not RsaKeyParameters publicKey)
            {
                throw new InvalidOperationException($"The current certificate has not a valid public key.");
            }

            var parameters = DotNetUtilities.ToRSAParameters(publicKey);
            var container = RSACrypto.Create();
            container.ImportParameters(parameters);

            return container;
        }

        /// <summary>
        /// Gets the corresponding <see cref="RSACrypto"/> private key object.
        /// </summary>
        public RSACrypto GetPrivateRsa()
        {
            // The key must carry CRT parameters; a missing key or any other key type is rejected.
            if (_privateKey is not RsaPrivateCrtKeyParameters privateKey)
            {
                throw new ArgumentException($"The corresponding private key of the current certificate is not a {typeof(RsaPrivateCrtKeyParameters)}.");
            }

            var parameters = DotNetUtilities.ToRSAParameters(privateKey);
            var container = RSACrypto.Create();
            container.ImportParameters(parameters);

            return container;
        }

        internal static CertificateData Parse(byte[] bytes, string? password = default)
        {
            // A null result means the format was not recognized and leads to the
            // NotSupportedException below.
            CertificateFormat? kind = DetectFormat(bytes);

            switch (kind)
            {
                case CertificateFormat.Raw:
                    var certificateParser = new X509CertificateParser();
                    var certificate = certificateParser.ReadCertificate(bytes);
                    // A plain certificate has no alias and no private key.
                    return new CertificateData(kind.Value, default, certificate, default);

                case CertificateFormat.Pkcs12:
                    // With a password, the container is first rewritten without one. After that
                    // step, and also when no password is given, the load below always uses an
                    // empty password.
                    if (!string.IsNullOrEmpty(password))
                    {
                        bytes = ExtractKeyStore(bytes, password!);
                    }

                    var builder = new Pkcs12StoreBuilder();
                    builder.SetUseDerEncoding(true);
                    var store = builder.Build();

                    using (var stream = new System.IO.MemoryStream(bytes))
                    {
                        try
                        {
                            store.Load(stream, Array.Empty<char>());
                        }
                        catch (System.IO.IOException)
                        {
                            // With no password this is the expected failure for a protected
                            // container.
                            throw new CertificateException(Resources.CertificateWithoutPasswordCouldNotBeOpened);
                        }
                    }

                    // The first key entry in the store's alias order wins. Unlike ExtractKeyStore,
                    // this does not check that the key is private.
                    string firstAlias = store.Aliases.Cast<string>().FirstOrDefault(store.IsKeyEntry);
                    if (firstAlias == null)
                    {
                        throw new CertificateException(Resources.TheContainerDoesNotStoreAValidPrivateKey);
                    }

                    // Certificate and key are read from the same alias so that they belong
                    // together.
                    X509Certificate cert = store.GetCertificate(firstAlias).Certificate;
                    AsymmetricKeyParameter privateKey = store.GetKey(firstAlias).Key;

                    return new CertificateData(kind.Value, firstAlias, cert, privateKey);
            }

            // Reached only when DetectFormat returned null.
            throw new NotSupportedException(Resources.UnrecognizedCertificateType);
        }

        /// <summary>
        /// Re-exports the key entry of a password-protected container into a container without a password.
        /// This makes certain old certificate formats to work.
        /// </summary>
        internal static byte[] ExtractKeyStore(byte[] bytes, string password)
        {
            // Parse calls this only with a non-empty password.
            Guard.IsNotNullOrEmpty(password, nameof(password));

            using var stream = new System.IO.MemoryStream(bytes);
            var builder = new Pkcs12StoreBuilder();
            builder.SetUseDerEncoding(true);
            var store = builder.Build();

            try
            {
                store.Load(stream, password.ToCharArray());
            }
            catch (System.IO.IOException)
            {
                throw new CertificateException(Resources.CertificateWithoutPasswordCouldNotBeOpened);
            }

            // Picks the first key entry that holds a private key; public-only entries are skipped.
            string alias = store.Aliases.Cast<string>().FirstOrDefault(candidate => store.IsKeyEntry(candidate) && store.GetKey(candidate).Key.IsPrivate)
                ?? throw new CertificateException(Resources.TheContainerDoesNotStoreAValidPrivateKey);

            AsymmetricKeyEntry privateKey = store.GetKey(alias);
            // The whole chain is carried over under the same alias, not just the leaf certificate.
            X509CertificateEntry[] chain = store.GetCertificateChain(alias);

            var newStore = new Pkcs12StoreBuilder().Build();
            newStore.SetKeyEntry(alias, privateKey, chain);

            using var ms = new System.IO.MemoryStream();
            // Saved with an empty password to match the empty password Parse uses for the
            // following load.
            newStore.Save(ms, Array.Empty<char>(), new Org.BouncyCastle.Security.SecureRandom());
            return ms.ToArray();
        }

        internal static CertificateFormat? DetectFormat(byte[] bytes)
        {
            Guard.IsNotNull(bytes, nameof(bytes));

            // Inputs shorter than 4 bytes are reported as unrecognized without being parsed.
            if (bytes.Length < 4)
            {
                return default;
            }

            try
            {
                using var asn1Stream = new Asn1InputStream(bytes);

                // Only the outer SEQUENCE and its first elements are inspected; the rest of the
                // content is not validated here.
                if (asn1Stream.ReadObject() is Asn1Sequence asn1Object && asn1Object.Count >= 1)
                {
                    var firstValue = asn1Object[0];

                    if (firstValue is DerInteger version)
                    {
                        try
                        {
                            // A PKCS#12 PFX begins with an INTEGER version of 3; any other
                            // version, or a failure reading it, counts as unrecognized.
                            return version.Value.IntValue == 3 ? CertificateFormat.Pkcs12 : default(CertificateFormat?);
                        }
                        catch
                        {
                            return default;
                        }
                    }

                    // An X.509 certificate is a SEQUENCE of tbsCertificate (SEQUENCE),
                    // signatureAlgorithm (SEQUENCE) and signatureValue (BIT STRING); only these
                    // types are checked.
                    if (firstValue is Asn1Sequence && asn1Object.Count >= 3 && asn1Object[1] is Asn1Sequence && asn1Object[2] is DerBitString)
                    {
                        return CertificateFormat.Raw;
                    }
                }
            }
            catch
            {
                // Probably not a value in ASN.1.
            }

            return default;
        }

        /// <summary>
        /// Gets the subject's distinguished names.
        /// </summary>
        public X500DistinguishedName SubjectName => _subjectName;

        /// <summary>
        /// Gets the certificate's subject name.
        /// </summary>
        public string Subject => _subject;

        /// <summary>
        /// Gets the issuer's distinguished names.
        /// </summary>
        public X500DistinguishedName IssuerName => _issuerName;

        /// <summary>
        /// Gets the certificate issuer name.
        /// </summary>
        public string Issuer => _issuer;

        /// <summary>
        /// Gets the certificate serial number.
        /// </summary>
        public string SerialNumber => _serialNumber;

        /// <summary>
        /// Gets whether this certificate contains the private key or not.
        /// </summary>
        public bool HasPrivateKey => _privateKey is not null;

        /// <summary>
        /// Gets the date from which the certificate is considered valid.
        /// </summary>
        public DateTime NotBefore => _certificate.NotBefore;

        /// <summary>
        /// Gets the date when the certificate expires.
        /// </summary>
        public DateTime NotAfter => _certificate.NotAfter;

        /// <summary>
        /// The table is copied so that the extra entry does not change BouncyCastle's shared
        /// RFC2253Symbols table.
        /// </summary>
        private static System.Collections.Generic.Dictionary<DerObjectIdentifier, string> CreateSymbols() => new(Org.BouncyCastle.Asn1.X509.X509Name.RFC2253Symbols)
        {
            { Org.BouncyCastle.Asn1.X509.X509Name.OrganizationIdentifier, Resources.OIDValue }
        };

        /// <summary>
        /// Describes the source of a <see cref="SigningCertificate"/> object.
        /// </summary>
        internal enum CertificateFormat
        {
            Raw = 0,      // X.509
            Pkcs12 = 1,   // PFX
        }

        /// <summary>
        /// The result of parsing a certificate, which will be used as input to the <see cref="SigningCertificate"/> constructor.
        /// </summary>
        internal sealed record CertificateData
        {
            private readonly CertificateFormat _kind;
            private readonly string? _alias;
            private readonly X509Certificate _certificate;
            private readonly AsymmetricKeyParameter? _privateKey;

            /// <summary>
            /// Copies references, so the new instance shares the same certificate and key objects.
            /// </summary>
            public CertificateData(SigningCertificate certificate)
            {
                Guard.IsNotNull(certificate, nameof(certificate));

                this._kind = certificate._kind;
                this._alias = certificate._alias;
                this._certificate = certificate._certificate;
                this._privateKey = certificate._privateKey;
            }

            public CertificateData(CertificateFormat kind, string? alias, X509Certificate certificate, AsymmetricKeyParameter? privateKey)
            {
                this._kind = kind;
                this._alias = alias;
                this._certificate = certificate;
                this._privateKey = privateKey;
            }

            public CertificateFormat Kind => _kind;

            public string? Alias => _alias;

            public X509Certificate Certificate => _certificate;

            public AsymmetricKeyParameter? PrivateKey => _privateKey;
        }
    }
}
