/*
 * Reads payment types, identified by a byte number, through the client's payment types API. The
 * base is typed on byte ids and also receives ByteToStringModelIdConverter.Instance along with the
 * "paymentTypes" store options. GetAllAsync is the only list path to the API. GetAllActiveAsync
 * and GetSinglePaymentTypeAsync build filtered queries on top of it. The Cash and CreditCard
 * shortcuts each expect exactly one active payment type in their category.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;
using Microsoft.Extensions.Logging;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.NData.Extensions;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal class PaymentTypeManager : ManagerBase<PaymentType, byte>, IPaymentTypeManager
{
    private readonly IPortosClient portosClient;

    public PaymentTypeManager(
        IPortosClient portosClient,
        IAuthManager authManager,
        IResourceNotificationClient notificationClient,
        IEventAggregator eventAggregator,
        ILoggerFactory loggerFactory)
        : base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory, ByteToStringModelIdConverter.Instance)
    {
        this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));
    }

    #region Notification data store options

    private static NotificationDataStoreOptions CreateNotificationDataStoreOptions() =>
        new("paymentTypes");

    #endregion Notification data store options

    #region IPaymentTypeManager

    public async Task<IReadOnlyList<PaymentType>> GetAllAsync(PaymentTypeQuery query, CancellationToken cancellationToken)
    {
        var result = await GetAllAsync(query, GetAllAsyncDelegate, cancellationToken)
                .ConfigureAwait(false);

        // Only the items are returned; the rest of the QueryResult from the base stays here.
        return result.Items;

        async Task<CyroRex.Data.Querying.QueryResult<PaymentType>> GetAllAsyncDelegate(PaymentTypeQuery query, CancellationToken cancellationToken)
        {
            var result = await this.portosClient
                .GetPaymentTypesApi()
                .GetAllAsync(query, cancellationToken)
                .ConfigureAwait(false);

            return result.ToQueryResult(query, i => i.ToModel());
        }
    }

    public Task<IReadOnlyList<PaymentType>> GetAllActiveAsync(CancellationToken cancellationToken)
    {
        var query = new PaymentTypeQuery();
        // Only IsActive is constrained; every other filter field keeps whatever a new
        // PaymentTypeQuery starts with.
        query.Filter.IsActive.Equal(true);

        return GetAllAsync(query, cancellationToken);
    }

    public Task<PaymentType?> GetByNumberAsync(byte id, CancellationToken cancellationToken)
    {
        // No key validation happens here: any byte, including 0, is passed to the base and then to
        // GetAsync.
        return GetByIdAsync(id, GetByNumberAsyncDelegate, cancellationToken);

        async Task<PaymentType?> GetByNumberAsyncDelegate(byte key, CancellationToken cancellationToken)
        {
            var result = await this.portosClient
                .GetPaymentTypesApi()
                .GetAsync(key, cancellationToken)
                .ConfigureAwait(false);

            return result.ToModel();
        }
    }

    public Task<PaymentType> GetCashAsync(CancellationToken cancellationToken) =>
        GetSinglePaymentTypeAsync(PaymentTypeCategory.Cash, cancellationToken);

    public Task<PaymentType> GetCreditCardAsync(CancellationToken cancellationToken) =>
        GetSinglePaymentTypeAsync(PaymentTypeCategory.CreditCard, cancellationToken);

    /// <summary>
    /// Also public on its own, so callers can ask for any category under the same exactly-one rule.
    /// </summary>
    public async Task<PaymentType> GetSinglePaymentTypeAsync(PaymentTypeCategory category, CancellationToken cancellationToken)
    {
        var query = new PaymentTypeQuery();
        query.Filter.IsActive.Equal(true);
        // Both conditions go on the same filter, so only payment types that are both active and in
        // this category come back.
        query.Filter.Category.Equal(category);

        var paymentTypes = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);

        // Exactly one match is required. Zero active types in the category throws, and so do two
        // or more (for example, two active cash types). Each message names the category.
        if (paymentTypes.Count == 0)
        {
            throw new InvalidOperationException($"Žiadne z platidiel nie je označené kategóriou '{category}'.");
        }
        else if (paymentTypes.Count > 1)
        {
            throw new InvalidOperationException($"Viac, ako jedno platidlo je označené kategóriou '{category}'.");
        }

        return paymentTypes[0];
    }

    #endregion IPaymentTypeManager
}
