/*
 * Maps one row of a request-to-response LEFT JOIN onto a flat object and rebuilds the linked
 * request and response entities from it. GetSqlSelectColumnNamesSubQuery produces the derived
 * table for that row: each column alias equals a property name here, request columns under
 * Request… and response columns under Response…. ToRegistrationRequestEntry then builds the
 * request subtype, adds a response only if one was joined, links the two both ways, and converts
 * the request to an entry.
 */
using System;
using App.Printing.Storage;
using WellaLio.Core.Data;

namespace WellaLio.Storage.Indexing.Entities;

internal sealed class RegistrationRequestResponse
{
    #region Request properties

    public int? TotalCount { get; set; }

    public int RequestId { get; set; }
    public uint RequestAddress { get; set; }
    public uint RequestBlocksCount { get; set; }
    public long RequestDate { get; set; }
    public string RequestORP { get; set; }

    public RegistrationType RequestType { get; set; }

    private string? requestInternalId;
    private string? requestExternalId;

    public string? RequestInternalId
    {
        get => this.requestInternalId;
        set => this.requestInternalId = value;
    }

    public string? RequestExternalId
    {
        get => this.requestExternalId;
        set => this.requestExternalId = value;
    }
    
    public string RequestUUID { get; set; }
    public string RequestOriginUUID { get; set; }
    public uint RequestSendingCount { get; set; }
    public bool? RequestIsProcessed { get; set; }

    /// <summary>
    /// Nullable, but ToRegistrationRequest reads all three through .Value for Receipt requests, so
    /// a Receipt row with any of them null throws InvalidOperationException.
    /// </summary>
    public uint? RequestReceiptNumber { get; set; }
    public byte? RequestReceiptNumberMonth { get; set; }
    public ushort? RequestReceiptNumberYear { get; set; }
    #endregion

    #region Response properties

    /// <summary>
    /// Every response property is nullable because the LEFT JOIN returns null for all RPE columns
    /// when no response has a RequestUUID equal to the request's UUID.
    /// </summary>
    public int? ResponseId { get; set; }
    public uint? ResponseAddress { get; set; }
    public uint? ResponseBlocksCount { get; set; }
    public long? ResponseDate { get; set; }

    private string? responseORP;
    
    public string? ResponseORP
    {
        get => this.responseORP;
        set => this.responseORP = value;
    }
    
    public RegistrationType? ResponseType { get; set; }

    private string? responseRequestUUID;
    
    public string? ResponseRequestUUID
    {
        get => this.responseRequestUUID;
        set => this.responseRequestUUID = value;
    }
    public bool? ResponseIsProcessed { get; set; }
    #endregion

    /// <summary>
    /// Returns a parenthesised subquery aliased with IIndexerCore.SqlTableName, not a bare column
    /// list. Only requests with non-null Address and BlocksCount are included. Rows are ordered
    /// newest Date first and capped at IIndexerCore.RegistrationRequestBatchSize. TotalCount has no
    /// column here.
    /// </summary>
    internal static string GetSqlSelectColumnNamesSubQuery()
    {
        return $@"(SELECT RRE.Id AS RequestId,
                          RRE.Address AS RequestAddress,
                          RRE.BlocksCount AS RequestBlocksCount,
                          RRE.Date AS RequestDate,
                          RRE.[CashRegisterCode] AS RequestORP,
                          RRE.Type AS RequestType,
                          RRE.InternalId AS RequestInternalId,
                          RRE.ExternalId AS RequestExternalId,
                          RRE.UUID AS RequestUUID,
                          RRE.OriginUUID AS RequestOriginUUID,
                          RRE.SendingCount AS RequestSendingCount,
                          RRE.IsProcessed AS RequestIsProcessed,
                          RRE.[ReceiptNumber] AS RequestReceiptNumber,
                          RRE.[ReceiptNumberMonth] AS RequestReceiptNumberMonth,
                          RRE.[ReceiptNumberYear] AS RequestReceiptNumberYear,
                          RPE.Id AS ResponseId,
                          RPE.Address AS ResponseAddress,
                          RPE.BlocksCount AS ResponseBlocksCount,
                          RPE.Date AS ResponseDate,
                          RPE.[CashRegisterCode] AS ResponseORP,
                          RPE.Type AS ResponseType,
                          RPE.[RequestUUID] AS ResponseRequestUUID,
                          RPE.IsProcessed AS ResponseIsProcessed
                   FROM RegistrationRequestEntries RRE
                   LEFT JOIN RegistrationResponseEntries RPE
                          ON (RRE.UUID = RPE.RequestUUID)
                   WHERE RRE.Address IS NOT NULL
                     AND RRE.BlocksCount IS NOT NULL
                   ORDER BY RRE.Date DESC LIMIT {IIndexerCore.RegistrationRequestBatchSize}) {IIndexerCore.SqlTableName}";
    }

    /// <summary>
    /// ResponseId is used as the test for whether a response row was joined; every other response
    /// column is taken to be filled when it is non-null.
    /// </summary>
    public RegistrationBase ToRegistrationRequestEntry()
    {
        RegistrationRequest registrationRequest = this.ToRegistrationRequest();
        RegistrationResponse registrationResponse = ResponseId is not null ? this.ToRegistrationResponse() : null;

        // Both navigation links are set before the conversion so that the entry built with
        // includeNavigationProperties true can reach the response from the request.
        if (registrationResponse is not null)
        {
            registrationRequest.Response = registrationResponse;
            registrationResponse.Request = registrationRequest;
        }

        return registrationRequest.ToRegistrationRequestEntry(includeNavigationProperties: true);
    }

    private RegistrationRequest ToRegistrationRequest()
    {
        RegistrationRequest registrationRequest;
        // Only Receipt and Location are mapped; any other stored type throws. Only Receipt copies
        // the receipt number fields.
        if (RequestType == RegistrationType.Receipt)
        {
            registrationRequest = new ReceiptRegistrationRequest
                                  {
                                      ReceiptNumber = RequestReceiptNumber.Value,
                                      ReceiptNumberMonth = RequestReceiptNumberMonth.Value,
                                      ReceiptNumberYear = RequestReceiptNumberYear.Value
                                  };
        }
        else if (RequestType == RegistrationType.Location)
        {
            registrationRequest = new LocationRegistrationRequest();
        }
        else
        {
            throw new InvalidOperationException("Invalid request type of RegistrationRequest in the database");
        }

        // Common columns are copied after the subtype is chosen, so they apply to both Receipt and
        // Location requests.
        registrationRequest.Id = this.RequestId;
        registrationRequest.Address = this.RequestAddress;
        registrationRequest.BlocksCount = this.RequestBlocksCount;
        registrationRequest.Date = this.RequestDate;
        registrationRequest.CashRegisterCode = this.RequestORP;
        registrationRequest.InternalId = this.RequestInternalId;
        registrationRequest.ExternalId = this.RequestExternalId;
        registrationRequest.UUID = this.RequestUUID;
        registrationRequest.OriginUUID = this.RequestOriginUUID;
        registrationRequest.SendingCount = this.RequestSendingCount;
        registrationRequest.IsProcessed = this.RequestIsProcessed;
        
        return registrationRequest;
    }

    private RegistrationResponse ToRegistrationResponse()
    {
        RegistrationResponse registrationResponse;

        // Called only when ResponseId is non-null; a null ResponseType still throws
        // InvalidOperationException through .Value, and Receipt and Location are the only accepted
        // types.
        if (ResponseType.Value == RegistrationType.Receipt)
        {
            registrationResponse = new ReceiptRegistrationResponse();
        }
        else if (ResponseType.Value == RegistrationType.Location)
        {
            registrationResponse = new LocationRegistrationResponse();
        }
        else
        {
            throw new InvalidOperationException("Invalid response type of RegistrationResponse in the database");
        }
        
        // Id, Address, BlocksCount, Date and IsProcessed go through .Value and throw if null.
        // CashRegisterCode and RequestUUID are copied as they are, nulls included.
        registrationResponse.Id = ResponseId.Value;
        registrationResponse.Address = ResponseAddress.Value;
        registrationResponse.BlocksCount = ResponseBlocksCount.Value;
        registrationResponse.Date = ResponseDate.Value;
        registrationResponse.CashRegisterCode = ResponseORP;
        registrationResponse.RequestUUID = ResponseRequestUUID;
        registrationResponse.IsProcessed = ResponseIsProcessed.Value;
        
        return registrationResponse;
    }
}
