using App.Transport;

namespace App.RegistrationSync;

internal interface ISwissBitHolder
{
    IReleaseNotifier SwissBit { get; }
}
