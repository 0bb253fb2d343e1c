/*
 * Binds an identity to a certificate and refuses the pair unless both carry the same DIC and cash
 * register code, throwing a CertificateException otherwise.
 */
using System;
using Messages;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;

namespace WellaLio;

public sealed class Subject
{
    private readonly DistinguishedNameParts _dic;
    private readonly ORPCode _cashRegisterCode;
    private readonly Identity _identity;
    private readonly Certificate _certificate;

    public Subject(Identity identity, Certificate certificate)
    {
        // Null arguments fail before any comparison, so the match check below never sees a null
        // identity or certificate.
        _identity = identity ?? throw new ArgumentNullException(nameof(identity));
        _certificate = certificate ?? throw new ArgumentNullException(nameof(certificate));

        bool success =
            DistinguishedNameParts.Equals(identity.DIC, certificate.DIC)
            && ORPCode.Equals(
                identity.OrganizationUnit.CashRegisterCode,
                certificate.CashRegisterCode);

        if (!success)
        {
            throw new CertificateException(
                Strings.SubjectDataInCertificateAndInLCX_Exception);
        }

        // Both values are taken from the identity; the check above makes them equal to the
        // certificate's as judged by the types' Equals methods.
        _dic = identity.DIC;
        _cashRegisterCode = identity.OrganizationUnit.CashRegisterCode;
    }

    public DistinguishedNameParts DIC
    {
        get
        {
            return _dic;
        }
    }

    public ORPCode CashRegisterCode
    {
        get
        {
            return _cashRegisterCode;
        }
    }

    public Identity Identity
    {
        get
        {
            return _identity;
        }
    }

    public Certificate Certificate
    {
        get
        {
            return _certificate;
        }
    }
}
