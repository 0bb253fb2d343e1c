using System.Collections.Generic;
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.Application.Contracts.Receiving.Services;

/// <summary>
/// Builds the registration request of a cash register receipt step by step: header and footer
/// text, items, payments, cash rounding and the external ID that identifies the request in the
/// caller's system.
/// </summary>
public sealed class RegisterReceiptRequestBuilder
{
    private readonly ORPCode _cashRegisterCode;
    private readonly List<ReceiptItem> _items = new();
    private readonly List<ReceiptPayment> _payments = new();
    private string? _header;
    private string? _footer;
    private ID? _externalId;
    private RoundingAmount? _roundingAmount;

    public RegisterReceiptRequestBuilder(ORPCode cashRegisterCode)
    {
        Guard.IsNotNull(cashRegisterCode);
        _cashRegisterCode = cashRegisterCode;
    }

    /// <summary>
    /// The items added so far, in the order they were added.
    /// </summary>
    public IReadOnlyList<ReceiptItem> Items => _items;

    public RegisterReceiptRequestBuilder SetHeader(string? header)
    {
        _header = header;
        return this;
    }

    /// <summary>
    /// Adds a line under the header; an empty or missing line adds nothing.
    /// </summary>
    public RegisterReceiptRequestBuilder AppendHeaderLineIfNotEmpty(string? line)
    {
        if (!string.IsNullOrEmpty(line))
            _header = string.IsNullOrEmpty(_header) ? line : _header + "\n" + line;

        return this;
    }

    public RegisterReceiptRequestBuilder SetFooter(string? footer)
    {
        _footer = footer;
        return this;
    }

    public RegisterReceiptRequestBuilder SetExternalId(ID? externalId)
    {
        _externalId = externalId;
        return this;
    }

    public RegisterReceiptRequestBuilder SetRoundingAmount(RoundingAmount? roundingAmount)
    {
        _roundingAmount = roundingAmount;
        return this;
    }

    public RegisterReceiptRequestBuilder AddItem(ReceiptItemData item)
    {
        Guard.IsNotNull(item);
        _items.Add(new ReceiptItem(item));
        return this;
    }

    public RegisterReceiptRequestBuilder AddPayment(ReceiptPayment payment)
    {
        Guard.IsNotNull(payment);
        _payments.Add(payment);
        return this;
    }

    /// <summary>
    /// A receipt without payments registers none (the payments are optional on a cash register receipt).
    /// </summary>
    public RegisterReceiptRequest Build()
    {
        var receipt = new CashRegisterReceipt(_cashRegisterCode, new ReceiptItems(_items))
        {
            HeaderText = _header,
            FooterText = _footer,
            Payments = _payments.Count > 0 ? new ReceiptPayments(_payments) : null,
        };

        if (_roundingAmount is not null)
            receipt.RoundingAmount = _roundingAmount.Value;

        return _externalId is null
            ? new RegisterReceiptRequest(receipt)
            : new RegisterReceiptRequest(_externalId, receipt);
    }
}
