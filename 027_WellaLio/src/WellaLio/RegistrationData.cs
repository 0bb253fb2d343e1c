/*
 * Base for registration data that requires every subtype to supply a cash register code.
 */
using System.Runtime;

namespace WellaLio;

public abstract class RegistrationData
{
    protected RegistrationData()
    {
    }

    public abstract ORPCode CashRegisterCode { get; }

}
