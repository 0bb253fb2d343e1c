namespace App.Faults
{
    using System;
    using System.Xml;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Cryptography.Xml;
    using global::Text;

    /// <summary>
    /// SOAP message signing helpers.
    /// </summary>
    internal static class SoapSignatureHelper
    {
        /// <summary>
        /// Verifies a security token in a signed XML SOAP document.
        /// </summary>
        /// <param name="xmlDoc">An <see cref="XmlDocument"/> object containing SOAP xml.</param>
        /// <param name="cert">The X509Certificate2 instance to use for verify the signature.</param>
        /// <returns>Returns <see langword="true"/> if is possible verify the signature, <see langword="false"/> otherwise.</returns>
        public static bool VerifySignature(XmlDocument xmlDoc, out X509Certificate2 cert)
        {
            if (xmlDoc == null)
            {
                throw new ArgumentNullException(nameof(xmlDoc));
            }

            // The input is reparsed into a separate document, so the caller's document is never
            // modified and the prefix rules apply.
            PrefixedXmlDocument soapDoc = new PrefixedXmlDocument();
            soapDoc.LoadXml(xmlDoc.OuterXml);

            XmlNamespaceManager nsMgr = new XmlNamespaceManager(soapDoc.NameTable);
            // The SOAP prefix is read from the root rather than assumed, so the queries work with
            // whatever prefix the sender used. The result is empty if the root does not declare
            // the namespace.
            string soapPrefix = soapDoc.DocumentElement.GetPrefixOfNamespace(StringTable.GetString60());

            nsMgr.AddNamespace(soapPrefix, StringTable.GetString60());
            XmlNamespaceManagerExtensions.RegisterNamespace(nsMgr, SecurityConstants.WsuNamespace);
            XmlNamespaceManagerExtensions.RegisterNamespace(nsMgr, SecurityConstants.WsseNamespace);

            // The second element is the signed content: IdAwareSignedXml resolves references from
            // it below.
            XmlElement securityHeader = XmlDocumentExtensions2.SelectRequiredElement(soapDoc, soapPrefix + StringTable.GetString61() + soapPrefix + StringTable.GetString62(), nsMgr);
            XmlElement customSignedInfo = XmlDocumentExtensions2.SelectRequiredElement(soapDoc, soapPrefix + StringTable.GetString61() + soapPrefix + StringTable.GetString63(), nsMgr);

            // The token is found by a prefixed path inside the security header. The signature is
            // found by tag name in its own namespace.
            XmlElement bstElement = XmlElementExtensions.SelectElement(XmlElementExtensions.SelectElement(securityHeader, SecurityConstants.WsuNamespace.Prefix + StringTable.GetString64(), nsMgr), SecurityConstants.WsuNamespace.Prefix + StringTable.GetString65(), nsMgr);
            XmlElement signatureElement = (XmlElement)XmlElementExtensions.GetRequiredByTagName(securityHeader, StringTable.GetString66(), StringTable.GetString46());

            // Create a new SignedXml object.
            IdAwareSignedXml signedXml = new IdAwareSignedXml(customSignedInfo);

            // Load the signature node.
            signedXml.LoadXml(signatureElement);

            // The key comes from the certificate carried in the message. It is returned through
            // cert whatever the check's outcome.
            byte[] certBuffer = Convert.FromBase64String(bstElement.InnerText);
            cert = new X509Certificate2(certBuffer);
            // The public key is disposed as soon as the check returns.
            using (RSA key = cert.GetRSAPublicKey())
            {
                return signedXml.CheckSignature(key);
            }
        }

        /// <summary>
        /// Appends a security token (Certificate) and signs the SOAP body in a SOAP xml document.
        /// </summary>
        /// <param name="xmlDoc">An <see cref="XmlDocument"/> object containing SOAP xml.</param>
        /// <param name="cert">An <see cref="X509Certificate2"/> object containig the certificate to use for generate the security token and sign the element.</param>
        /// <returns>An<see cref="XmlDocument"/> object containing SOAP xml with a security token.</returns>
        public static XmlDocument SignDocument(XmlDocument xmlDoc, X509Certificate2 cert)
        {
            if (xmlDoc == null)
            {
                throw new ArgumentNullException(nameof(xmlDoc));
            }

            if (cert == null)
            {
                throw new ArgumentNullException(nameof(cert));
            }

            // Load the xml doc
            PrefixedXmlDocument doc = new PrefixedXmlDocument();
            // Signing happens on a reparsed copy, and that copy is returned; xmlDoc itself is left
            // unchanged.
            doc.LoadXml(xmlDoc.OuterXml);
            XmlNamespaceManager nsMgr = new XmlNamespaceManager(doc.NameTable);
            // The SOAP prefix is taken from the root, as in VerifySignature.
            string soapPrefix = doc.DocumentElement.GetPrefixOfNamespace(StringTable.GetString60());

            nsMgr.AddNamespace(soapPrefix, StringTable.GetString60());

            XmlElement securityHeader = XmlDocumentExtensions2.SelectRequiredElement(doc, soapPrefix + StringTable.GetString61() + soapPrefix + StringTable.GetString62(), nsMgr);
            XmlElement body = XmlDocumentExtensions2.SelectRequiredElement(doc, soapPrefix + StringTable.GetString61() + soapPrefix + StringTable.GetString63(), nsMgr);

            // Generate a reference for the certificate
            string certificateId = Guid.NewGuid().ToString().Replace("-", "_");

            // All three ids share one GUID with dashes turned into underscores. They are new on
            // every call and stay recognisably related.
            string signatureKeyName = StringTable.GetString68() + certificateId + StringTable.GetString69();
            string certificateReferenceId = StringTable.GetString70() + certificateId + StringTable.GetString71();
            string mswsCertificateReferenceValue = StringTable.GetString72() + certificateId + StringTable.GetString73();

            string customParentId;

            // Reference to the SOAP Body
            XmlElementExtensions.TryGetAttribute(body, StringTable.GetString37(), SecurityConstants.WsseNamespace.NamespaceUri, out customParentId);
            // The token element below gets the same attribute and value.
            body.SetAttribute(StringTable.GetString74(), SecurityConstants.WsseNamespace.NamespaceUri);

            // An existing wsse id on the body is reused, so other references to it stay valid.
            // Only a body without one gets a GUID-based id.
            if (string.IsNullOrEmpty(customParentId))
            {
                customParentId = StringTable.GetString75() + certificateId + StringTable.GetString76();
                body.SetAttribute(StringTable.GetString37(), SecurityConstants.WsseNamespace.NamespaceUri, customParentId);
            }

            // Create the xml signature object
            IdAwareSignedXml customSignedXml = new IdAwareSignedXml(body);

            XmlElement signature;
            XmlElement bstElement;
            XmlElement securityTokenReference;

            // The private key is used only inside this block. The signature XML is taken before
            // the key is disposed.
            using (RSA key = cert.GetRSAPrivateKey())
            {
                // Assign the key to the signature object
                customSignedXml.SigningKey = key;

                // Configure the canonicalization algorithm
                customSignedXml.SignedInfo.CanonicalizationMethod = StringTable.GetString58();
                ((XmlDsigExcC14NTransform)customSignedXml.SignedInfo.CanonicalizationMethodObject).InclusiveNamespacesPrefixList = soapPrefix;

                // Configure the signature algorithm
                customSignedXml.SignedInfo.SignatureMethod = StringTable.GetString77();

                // Configure the element to sign
                Reference reference = new Reference() { Uri = StringTable.GetString34() + customParentId };

                // Configure the transform algoritm (C14N)
                reference.AddTransform(new XmlDsigExcC14NTransform());

                // Configure the digest algorithm
                reference.DigestMethod = StringTable.GetString78();

                // Add the configured reference to the singned object
                customSignedXml.AddReference(reference);

                // Set the KeyInfo object
                KeyInfo keyInfo = new KeyInfo { Id = signatureKeyName };
                // certificateReferenceId is also the id given to the token element below, which is
                // what lets a verifier resolve the reference.
                SecurityTokenKeyInfoClause keyInfoClause = new SecurityTokenKeyInfoClause(certificateReferenceId, doc);
                keyInfoClause.X509Data.AddSubjectKeyId(mswsCertificateReferenceValue);
                keyInfo.AddClause(keyInfoClause);
                customSignedXml.KeyInfo = keyInfo;

                // Compute the signature
                customSignedXml.ComputeSignature();

                // Get the xml object representing the signature
                signature = customSignedXml.GetXml();
            }

            // Create the security element
            bstElement = XmlDocumentExtensions2.CreateNamespacedElement(doc, SecurityConstants.WsuNamespace, StringTable.GetString79());
            bstElement.SetAttribute(StringTable.GetString74(), SecurityConstants.WsseNamespace.NamespaceUri);

            // Generate the xml node from the certificate
            securityTokenReference = XmlDocumentExtensions.AddX509CertificateElement(doc, certificateReferenceId, cert);
            XmlElementExtensions.ReplaceElement(bstElement, securityTokenReference);

            // The token must already be in the header, because the signature is placed relative to
            // it next.
            XmlElementExtensions.ReplaceElement(securityHeader, bstElement);

            // Append the signature to the security header after the token reference
            XmlElementExtensions.ReplaceElement(bstElement, signature);

            // The returned document is the signed copy, not the xmlDoc passed in.
            return doc;
        }
    }
}
