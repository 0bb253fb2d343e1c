using App.Transport;
using CashRegisterCache;

namespace App.RegistrationSync;

/// <summary>A session that writes: each record written to the card returns its MAC.</summary>
internal interface ISwissBitSession : IConnection
{
    MacResult ComputeMac(MacInput input);
}
