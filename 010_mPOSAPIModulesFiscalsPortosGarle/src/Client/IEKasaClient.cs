/*
 * Declares the asynchronous client contract for registering receipts, reading a registration
 * result back by external ID, printing record copies and non-fiscal text, opening the drawer and
 * querying storage information. Cash register receipts and invalid receipts are registered with a
 * caller-supplied external ID, optionally with a print context. Deposit and withdraw receipts take
 * neither here. Because the interface extends IDisposable, whoever creates a client owns it and
 * must dispose it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client
{
    internal interface IEKasaClient : IDisposable
    {
        Task<RegisterReceiptResult> RegisterReceiptAsync(CashRegisterReceipt receipt, string externalId, CancellationToken cancellationToken);

        /// <summary>
        /// Same as the overload above, but also passes a print context for the printout.
        /// </summary>
        Task<RegisterReceiptResult> RegisterReceiptAsync(CashRegisterReceipt receipt, string externalId, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken);

        Task<RegisterReceiptResult> RegisterReceiptAsync(InvalidReceipt receipt, string externalId, CancellationToken cancellationToken);

        Task<RegisterReceiptResult> RegisterReceiptAsync(InvalidReceipt receipt, string externalId, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken);

        Task<RegisterReceiptResult> RegisterReceiptAsync(DepositReceipt receipt, CancellationToken cancellationToken);

        Task<RegisterReceiptResult> RegisterReceiptAsync(WithdrawReceipt receipt, CancellationToken cancellationToken);

        /// <summary>
        /// Returns the receipt's registration result. 
        /// </summary>
        Task<RegisterReceiptResult> GetReceiptRegistrationResultAsync(string externalId, CancellationToken cancellationToken);
        
        Task PrintRecordCopyAsync(ReceiptId id, CancellationToken cancellationToken);
        
        /// <summary>
        /// Copies a record found by external ID within the given cash register code, unlike the
        /// ReceiptId lookup above.
        /// </summary>
        Task PrintRecordCopyByExternalIdAsync(ORPCode cashRegisterCode, string exetrnalId, CancellationToken cancellationToken);
        
        Task PrintRecordCopyByIdAsync(ORPCode cashRegisterCode, Guid id, CancellationToken cancellationToken);

        Task OpenDrawerAsync(CancellationToken cancellationToken);

        Task PrintNonfiscalRecordAsync(string text, CancellationToken cancellationToken);

        Task PrintNonfiscalRecordWithHeaderAsync(ORPCode cashRegisterCode, string text, CancellationToken cancellationToken);

        Task<StorageInfo> GetStorageInfoAsync(CancellationToken cancellationToken);
    }
}
