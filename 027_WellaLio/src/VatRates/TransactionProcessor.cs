using App.Serialization;
using DeviceDiscovery;

namespace VatRates;

/// <summary>
/// Handles a bank transaction received from the message broker and tells what became of it.
/// </summary>
internal delegate Task<ProcessResult> TransactionProcessor(TransactionEventArgs transaction);
