/*
 * Extends registration data with an optional DIC and the date the data was created.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace WellaLio;

public abstract class RegistrationRequestData : RegistrationData
{
    protected RegistrationRequestData()
    {
    }

    public abstract DistinguishedNameParts? DIC { get; }

    public abstract DateTimeOffset CreateDate { get; }

}
