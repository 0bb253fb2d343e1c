using App.Transport;

namespace App.RegistrationSync;

/// <summary>
/// A session on the Swissbit card: the card, its status, the stored state and the index table as
/// they were when the session opened.
/// </summary>
internal interface IConnection : ISwissBitHolder
{
    CardStatus SwissBitStatus { get; }

    StorageStateResult StorageState { get; }

    EntryStore IndexTable { get; }
}
