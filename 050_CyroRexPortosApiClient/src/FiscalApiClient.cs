using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;

namespace CyroRex.Portos.ApiClient;

/// <summary>
///     Represents a client for Portos Fiscal API.
/// </summary>
public sealed class FiscalApiClient
{
    /// <summary>
    /// All requests go through this shared client.
    /// </summary>
    private readonly IPortosApiClient api;

    /// <summary>
    /// A null api fails at construction rather than on the first request.
    /// </summary>
    internal FiscalApiClient(IPortosApiClient api) => this.api = api ?? throw new ArgumentNullException(nameof(api));

    /// <summary>
    ///     Gets all registered fiscals.
    /// </summary>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the query result on completion.
    /// </returns>
    /// <inheritdoc cref="GetAllAsync(FiscalQuery, CancellationToken)" />
    public Task<QueryResultDto<FiscalDto>> GetAllAsync(CancellationToken cancellationToken)
        => GetAllAsync(new FiscalQuery(), cancellationToken);

    /// <summary>
    ///     Gets all registered fiscals that match the specified query options.
    /// </summary>
    /// <param name="query">The query options to match the queried fiscals.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the query result on completion.
    /// </returns>
    public Task<QueryResultDto<FiscalDto>> GetAllAsync(FiscalQuery query, CancellationToken cancellationToken)
    {
        // The query is passed on without a null check.
        string requestUri = ApiUrlHelper.GetResourcesUrl("api/v2/fiscals", query);

        return
            api.CreateGetRequest(requestUri)
                .SetAuthorize()
                .SendAsync<QueryResultDto<FiscalDto>>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Gets the specified fiscal.
    /// </summary>
    /// <param name="fiscalName">The name of the requested fiscal.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the fiscal on completion.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <paramref name="fiscalName" /> is <see langword="null" /> or empty.
    /// </exception>
    public Task<FiscalDto?> GetAsync(string fiscalName, CancellationToken cancellationToken)
    {
        // Only null or empty names are rejected here, and as ArgumentNullException; a
        // whitespace-only name passes and is put into the URL.
        if (string.IsNullOrEmpty(fiscalName))
            throw new ArgumentNullException(nameof(fiscalName));

        // The fiscal name fills the {id} slot of the resource path.
        string requestUri = ApiUrlHelper.GetResourceUrl("api/v2/fiscals/{id}", fiscalName);

        return
            api.CreateGetRequest(requestUri)
                .SetAuthorize()
                .SendAsync<FiscalDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Creates a new fiscal.
    /// </summary>
    /// <param name="fiscal">The fiscal to create.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the created fiscal on completion.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <paramref name="fiscal" /> is <see langword="null" />.
    /// </exception>
    public Task<FiscalDto?> CreateAsync(FiscalDto fiscal, CancellationToken cancellationToken)
    {
        // A null body is rejected before serialization.
        if (fiscal is null)
            throw new ArgumentNullException(nameof(fiscal));

        return
            api.CreatePostRequest("api/v2/fiscals", fiscal)
                .SetAuthorize()
                .SendAsync<FiscalDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Updates the specified fiscal.
    /// </summary>
    /// <param name="fiscalName">The name of the fiscal to update.</param>
    /// <param name="fiscal">The fiscal changed data.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the updated fiscal on completion.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <paramref name="fiscal" /> is <see langword="null" />.
    /// </exception>
    /// <exception cref="ArgumentException">
    ///     <paramref name="fiscalName" /> is <see langword="null" />, empty or contains only white spaces.
    /// </exception>
    public Task<FiscalDto?> UpdateAsync(string fiscalName, FiscalDto fiscal, CancellationToken cancellationToken)
    {
        // The name is checked before the body, so a blank name is reported first.
        if (string.IsNullOrWhiteSpace(fiscalName))
            throw new ArgumentException(
                $"'{nameof(fiscalName)}' cannot be null or whitespace", nameof(fiscalName));

        if (fiscal is null)
            throw new ArgumentNullException(nameof(fiscal));

        string requestUri = ApiUrlHelper.GetResourceUrl("api/v2/fiscals/{id}", fiscalName);

        return
            api.CreatePutRequest(requestUri, fiscal)
                .SetAuthorize()
                .SendAsync<FiscalDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Removes the specified fiscal.
    /// </summary>
    /// <param name="fiscalName">The name of the fiscal to remove.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the removed fiscal on completion.
    /// </returns>
    /// <exception cref="ArgumentException">
    ///     <paramref name="fiscalName" /> is <see langword="null" />, empty or contains only white spaces.
    /// </exception>
    public Task<FiscalDto?> RemoveAsync(string fiscalName, CancellationToken cancellationToken)
    {
        // Removal rejects whitespace names as well, which is stricter than GetAsync.
        if (string.IsNullOrWhiteSpace(fiscalName))
            throw new ArgumentException(
                $"'{nameof(fiscalName)}' cannot be null or whitespace", nameof(fiscalName));

        // This is the same resource URL that get and update use.
        string requestUri = ApiUrlHelper.GetResourceUrl("api/v2/fiscals/{id}", fiscalName);

        return
            api.CreateDeleteRequest(requestUri)
                .SetAuthorize()
                .SendAsync<FiscalDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Opens an assigned cash drawer.
    /// </summary>
    /// <param name="fiscalName">The name of the fiscal which has an cash drawer assigned.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task on completion.
    /// </returns>
    /// <exception cref="ArgumentException">
    ///     <paramref name="fiscalName" /> is <see langword="null" />, empty or contains only white spaces.
    /// </exception>
    public Task OpenDrawerAsync(string fiscalName, CancellationToken cancellationToken)
    {
        // Whitespace-only names are rejected here, so this method throws ArgumentException and not
        // ArgumentNullException.
        if (string.IsNullOrWhiteSpace(fiscalName))
            throw new ArgumentException(
                $"'{nameof(fiscalName)}' cannot be null or whitespace", nameof(fiscalName));

        // The action is a sub-path under the fiscal, so the fiscal name has to identify it.
        string requestUri = ApiUrlHelper.GetResourceUrl("api/v2/fiscals/{id}/open_drawer", fiscalName);

        // The POST has no body, and only a success status is checked; no response data is read.
        return
            api.CreatePostRequest(requestUri)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
    }

    /// <summary>
    ///     Does a cash transfer in AFD Mode.
    /// </summary>
    /// <param name="fiscalName">The name of the fiscal to do the action.</param>
    /// <param name="cashTransfer">The cash transfer data.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yield no <see cref="DailySalesReportDto" /> if cash transfer completed in OutOfWork
    ///     mode,
    ///     or yield a daily sales report if cash transfer completed during working day.
    /// </returns>
    /// <exception cref="ArgumentException">
    ///     <paramref name="fiscalName" /> is <see langword="null" />, empty or contains only white spaces.
    /// </exception>
    public Task<DailySalesReportDto?> CreateCashTransferAsync(
        string fiscalName,
        CashTransferDto cashTransfer,
        CancellationToken cancellationToken)
    {
        // cashTransfer has no null check and is passed on as the request body as is.
        if (string.IsNullOrWhiteSpace(fiscalName))
            throw new ArgumentException(
                $"'{nameof(fiscalName)}' cannot be null or whitespace", nameof(fiscalName));

        string requestUri = ApiUrlHelper.GetResourceUrl("api/v2/fiscals/{id}/cash_transfer", fiscalName);

        // The result can be null, which the documentation ties to a transfer done out of the
        // working day.
        return
            api.CreatePostRequest(requestUri, cashTransfer)
                .SetAuthorize()
                .SendAsync<DailySalesReportDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Prints a daily sales report copy.
    /// </summary>
    /// <param name="fiscalName">The name of the fiscal to do the action.</param>
    /// <param name="context">The daily sales report copy context.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task on completion.
    /// </returns>
    /// <exception cref="ArgumentException">
    ///     <paramref name="fiscalName" /> is <see langword="null" />, empty or contains only white spaces.
    /// </exception>
    public Task PrintDailySalesReportCopyAsync(
        string fiscalName,
        DailySalesReportCopyContextDto context,
        CancellationToken cancellationToken)
    {
        // context has no null check and is sent as the body as is.
        if (string.IsNullOrWhiteSpace(fiscalName))
            throw new ArgumentException(
                $"'{nameof(fiscalName)}' cannot be null or whitespace", nameof(fiscalName));

        string requestUri = ApiUrlHelper.GetResourceUrl("api/v2/fiscals/{id}/daily_sales_report_copy", fiscalName);

        return
            api.CreatePostRequest(requestUri, context)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
    }

    /// <summary>
    ///     Prints a daily sales report copy from a last preserved daily sales report.
    /// </summary>
    /// <param name="fiscalName">The name of the fiscal to do the action.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task on completion.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <paramref name="fiscalName" /> is <see langword="null" /> or empty.
    /// </exception>
    public Task PrintLastDailySalesReportCopyAsync(
        string fiscalName,
        CancellationToken cancellationToken)
    {
        // Unlike the methods above, this one rejects only null or empty names, so a
        // whitespace-only name reaches the URL.
        if (string.IsNullOrEmpty(fiscalName))
            throw new ArgumentNullException(nameof(fiscalName));

        string requestUri = ApiUrlHelper.GetResourceUrl("api/v2/fiscals/{id}/last_daily_sales_report_copy", fiscalName);

        // No body is sent; the service prints from what it last kept.
        return
            api.CreatePostRequest(requestUri)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
    }

    /// <summary>
    ///     Prints a record copy.
    /// </summary>
    /// <param name="fiscalName">The name of the fiscal to do the action.</param>
    /// <param name="context">The record copy context.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task on completion.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <paramref name="fiscalName" /> is <see langword="null" /> or empty.
    /// </exception>
    public Task PrintRecordCopyAsync(
        string fiscalName,
        RecordCopyContextDto context,
        CancellationToken cancellationToken)
    {
        // Only null or empty names are rejected, so whitespace passes.
        if (string.IsNullOrEmpty(fiscalName))
            throw new ArgumentNullException(nameof(fiscalName));

        string requestUri = ApiUrlHelper.GetResourceUrl("api/v2/fiscals/{id}/print_record_copy", fiscalName);

        // context is sent without a null check, and only a success status is required back.
        return
            api.CreatePostRequest(requestUri, context)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
    }

    /// <summary>
    ///     Prints a record copy of AFD from a last preserved AFD.
    /// </summary>
    /// <param name="fiscalName">The name of the fiscal to do the action.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task on completion.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <paramref name="fiscalName" /> is <see langword="null" /> or empty.
    /// </exception>
    public Task PrintLastRecordCopyAsync(string fiscalName, CancellationToken cancellationToken)
    {
        // Only null or empty names are rejected.
        if (string.IsNullOrEmpty(fiscalName))
            throw new ArgumentNullException(nameof(fiscalName));

        string requestUri = ApiUrlHelper.GetResourceUrl("api/v2/fiscals/{id}/print_last_record_copy", fiscalName);

        // A POST with no body; only a success status is checked.
        return
            api.CreatePostRequest(requestUri)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
    }

    /// <summary>
    ///     Prints an overview sales report till current moment.
    /// </summary>
    /// <param name="fiscalName">The name of the fiscal to do the action.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task on completion.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <paramref name="fiscalName" /> is <see langword="null" /> or empty.
    /// </exception>
    public Task PrintOverviewSalesReportAsync(string fiscalName, CancellationToken cancellationToken)
    {
        // Only null or empty names are rejected.
        if (string.IsNullOrEmpty(fiscalName))
            throw new ArgumentNullException(nameof(fiscalName));

        string requestUri = ApiUrlHelper.GetResourceUrl("api/v2/fiscals/{id}/print_overview_sales_report", fiscalName);

        // A POST with no body prints up to the current moment; only a success status is checked.
        return
            api.CreatePostRequest(requestUri)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
    }

    /// <summary>
    ///     Prints a summary interval sales report.
    /// </summary>
    /// <param name="fiscalName">The name of the fiscal to do the action.</param>
    /// <param name="context">The interval sales report context.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task on completion.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <paramref name="fiscalName" /> is <see langword="null" /> or empty.
    /// </exception>
    public Task PrintSummaryIntervalSalesReportAsync(
        string fiscalName,
        IntervalSalesReportContextDto context,
        CancellationToken cancellationToken)
    {
        // Only null or empty names are rejected; context is not checked.
        if (string.IsNullOrEmpty(fiscalName))
            throw new ArgumentNullException(nameof(fiscalName));

        // The summary and detailed reports take the same context type and differ only in this
        // path.
        string requestUri = ApiUrlHelper.GetResourceUrl(
            "api/v2/fiscals/{id}/print_summary_interval_sales_report", fiscalName);

        return
            api.CreatePostRequest(requestUri, context)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
    }

    /// <summary>
    ///     Prints a detailed interval sales report.
    /// </summary>
    /// <param name="fiscalName">The name of the fiscal to do the action.</param>
    /// <param name="context">The interval sales report context.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task on completion.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <paramref name="fiscalName" /> is <see langword="null" /> or empty.
    /// </exception>
    public Task PrintDetailedIntervalSalesReportAsync(
        string fiscalName,
        IntervalSalesReportContextDto context,
        CancellationToken cancellationToken)
    {
        // Only null or empty names are rejected; context is not checked.
        if (string.IsNullOrEmpty(fiscalName))
            throw new ArgumentNullException(nameof(fiscalName));

        // The detailed report uses the same context type as the summary report, with a different
        // path.
        string requestUri = ApiUrlHelper.GetResourceUrl(
            "api/v2/fiscals/{id}/print_detailed_interval_sales_report", fiscalName);

        return
            api.CreatePostRequest(requestUri, context)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
    }

    /// <summary>
    ///     Does a daily sales report.
    /// </summary>
    /// <param name="fiscalName">The name of the fiscal to do the action.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the daily sales report on completion.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <paramref name="fiscalName" /> is <see langword="null" /> or empty.
    /// </exception>
    public Task<DailySalesReportDto?> DoDailySalesReportAsync(
        string fiscalName,
        CancellationToken cancellationToken)
    {
        // Only null or empty names are rejected.
        if (string.IsNullOrEmpty(fiscalName))
            throw new ArgumentNullException(nameof(fiscalName));

        string requestUri = ApiUrlHelper.GetResourceUrl("api/v2/fiscals/{id}/daily_sales_report", fiscalName);

        // The POST has no body but reads a report back, unlike the print-only actions that only
        // check status.
        return
            api.CreatePostRequest(requestUri)
                .SetAuthorize()
                .SendAsync<DailySalesReportDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Prints a free text nonfiscal record.
    /// </summary>
    /// <param name="fiscalName">The name of the fiscal to do the action.</param>
    /// <param name="nonfiscalRecord">The nonfiscal record content.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task on completion.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <paramref name="fiscalName" /> is <see langword="null" /> or empty.
    /// </exception>
    public Task PrintNonfiscalRecordAsync(
        string fiscalName,
        NonfiscalRecordContext nonfiscalRecord,
        CancellationToken cancellationToken)
    {
        // Only null or empty names are rejected; nonfiscalRecord is not checked.
        if (string.IsNullOrEmpty(fiscalName))
            throw new ArgumentNullException(nameof(fiscalName));

        string requestUri = ApiUrlHelper.GetResourceUrl("api/v2/fiscals/{id}/print_nonfiscal_record", fiscalName);

        return
            api.CreatePostRequest(requestUri, nonfiscalRecord)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
    }
}
