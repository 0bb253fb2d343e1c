using App.Transport;
using CashRegisterCache;

namespace App.RegistrationSync;

internal interface ISwissBitSession
{
    MacResult ComputeMac(MacInput input);
}
