/*
 * Signs and verifies SOAP envelopes with an RSA certificate using WS-Security. Signing works on a
 * copy of the document. It makes sure the body has a WsUtility id, signs only the body with
 * exclusive canonicalization, and puts the base64 certificate token and the signature into a
 * security element in the header. Verification also parses a copy: it takes the certificate from
 * the header token and checks the body signature with that certificate's public key. Both paths
 * rely on ReceiptSignedXml to resolve the namespaced body id.
 */
using System.Xml;
using System.Security.Cryptography.Xml;
using static Messages.Strings;

namespace Assertions
{
	static class SignedXmlService
	{
        public static bool VerifySignature(XmlDocument document, out global::VatRates.SigningCertificate certificate)
        {
            if (document == null)
                throw new ArgumentNullException(CN());

            ReceiptXmlDocument signedDocument = new ReceiptXmlDocument();
            // Loading from OuterXml gives a separate ReceiptXmlDocument, so the caller's document
            // is never modified.
            signedDocument.LoadXml(document.OuterXml);

            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(signedDocument.NameTable);
            // The SOAP prefix is read from the root element rather than assumed, so envelopes that
            // bind the SOAP namespace to any prefix still match the XPath expressions below.
            string soapPrefix = signedDocument.DocumentElement.GetPrefixOfNamespace(CU());
            namespaceManager.AddNamespace(soapPrefix, CU());
            namespaceManager.AddPrefixNamespace(SoapNamespaces.WsSecurity);
            namespaceManager.AddPrefixNamespace(SoapNamespaces.WsUtility);

            XmlElement headerElement = signedDocument.SelectRequiredElement(soapPrefix + Cu() + CV() + Cv() + soapPrefix + Cu() + CW(), namespaceManager);
            XmlElement bodyElement = signedDocument.SelectRequiredElement(soapPrefix + Cu() + CV() + Cv() + soapPrefix + Cu() + Cw(), namespaceManager);

            // The token is reached in two nested steps under the header, and each step throws if
            // its element is absent.
            XmlElement tokenElement = headerElement
                .SelectRequiredElement(SoapNamespaces.WsSecurity.Prefix + CX(), namespaceManager).SelectRequiredElement(SoapNamespaces.WsSecurity.Prefix + Cx(), namespaceManager);

            //-- Carrega elemento da assinatura
            XmlElement signatureElement = (XmlElement)headerElement.RequireFirstElementByName(CY(), Cm());

            //-- Realiza a verificação da integridade do XML  
            ReceiptSignedXml signedXml = new ReceiptSignedXml(bodyElement);

            // CheckSignature recomputes the body digest through the reference stored in this
            // signature, which needs the WsUtility-aware id lookup of ReceiptSignedXml.
            signedXml.LoadXml(signatureElement);

            //-- Certificado usado  
            byte[] certificateBytes = Convert.FromBase64String(tokenElement.InnerText);
            // The out parameter is set before the check runs, so callers receive the token's
            // certificate even when the signature does not verify.
            certificate = new global::VatRates.SigningCertificate(certificateBytes);

            // Verification needs only the public key, which is disposed when the method returns.
            using var publicKey = certificate.GetRSAPublicKey();
            return signedXml.CheckSignature(publicKey);
        }

        public static XmlDocument SignDocument(XmlDocument document, global::VatRates.SigningCertificate certificate)
        {
            if (document == null)
                throw new ArgumentNullException(CN());
            if (certificate == null)
                throw new ArgumentNullException(bV());

            ReceiptXmlDocument signedDocument = new ReceiptXmlDocument();
            signedDocument.LoadXml(document.OuterXml);

            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(signedDocument.NameTable);
            string soapPrefix = signedDocument.DocumentElement.GetPrefixOfNamespace(CU());
            namespaceManager.AddNamespace(soapPrefix, CU());

            XmlElement headerElement = signedDocument.SelectRequiredElement(soapPrefix + Cu() + CV() + Cv() + soapPrefix + Cu() + CW(), namespaceManager);

            XmlElement bodyElement = signedDocument.SelectRequiredElement(soapPrefix + Cu() + CV() + Cv() + soapPrefix + Cu() + Cw(), namespaceManager);

            // Cria o GUID da transacao  
            string transactionId = Guid.NewGuid().ToString().Replace(Be(), Cy());

            // The GUID-based value makes the key info, token, subject key and generated body ids
            // unique to each signing call.
            string keyInfoId = $@"{CZ()}{transactionId}{Cz()}";
            string tokenId = $@"{cA()}{transactionId}{ca()}";
            string subjectKeyId = $@"{cB()}{transactionId}{cb()}";

            // An existing WsUtility id on the body is kept, so references that already use it stay
            // valid; a missing or empty id is replaced by a generated one.
            bodyElement.TryGetAttribute(CI(), SoapNamespaces.WsUtility.URI, out string bodyId);
            // The attribute is set on the body before signing, so it becomes part of the digested
            // content.
            bodyElement.SetAttribute(cC(), SoapNamespaces.WsUtility.URI);
            //-- Caso referencia URI esteja vazia internamente, cria ela no docto e usa..  
            if (string.IsNullOrEmpty(bodyId))
            {   
                bodyId = $@"{cc()}{transactionId}{cD()}";
                bodyElement.SetAttribute(CI(), SoapNamespaces.WsUtility.URI, bodyId);
            }

            ReceiptSignedXml signedXml = new ReceiptSignedXml(bodyElement);
            XmlElement signatureElement;
            // The private key is used only inside this block and is disposed before the signature
            // is placed into the document.
            using (var privateKey = certificate.GetRSAPrivateKey())
            {
                signedXml.SigningKey = privateKey;
                signedXml.SignedInfo.SignatureMethod = cd();
                signedXml.SignedInfo.CanonicalizationMethod = CT();

                ((XmlDsigExcC14NTransform)signedXml.SignedInfo.CanonicalizationMethodObject).InclusiveNamespacesPrefixList = soapPrefix;

                var reference = new Reference()
                {
                    Uri = Cg() + bodyId, // URI  
                };
                // Exclusive canonicalization of the body means its digest does not depend on
                // namespaces declared only on enclosing envelope elements.
                reference.AddTransform(new XmlDsigExcC14NTransform());
                reference.DigestMethod = cE();
                signedXml.AddReference(reference);

                var keyInfo = new KeyInfo()
                {
                    Id = keyInfoId,
                };

                // The KeyInfo refers to the certificate by tokenId, the same id given to the token
                // element that is added to the header below.
                var tokenClause = new SecurityTokenReferenceClause(tokenId, signedDocument);
                tokenClause.KeyX509Data.AddSubjectKeyId(subjectKeyId);

                keyInfo.AddClause(tokenClause);
                signedXml.KeyInfo = keyInfo;

                // ComputeSignature finds the body through the reference URI, digests it, and signs
                // SignedInfo with the private key.
                signedXml.ComputeSignature();
                signatureElement = signedXml.GetXml();
            }

            //-- Guarda a assinatura no documento xml  
            XmlElement securityElement = signedDocument.CreateElementWithNamespace(SoapNamespaces.WsSecurity, ce());
            securityElement.SetAttribute(cC(), SoapNamespaces.WsUtility.URI);

            var tokenElement = signedDocument.AddCertificateElement(tokenId, certificate);
            securityElement.ReplaceChild(tokenElement);

            headerElement.ReplaceChild(securityElement);

            securityElement.ReplaceChild(signatureElement);

            // The returned document is the signed copy, not the input.
            return signedDocument;
        }
	}
}
