/*
 * Wraps receipts of each concrete kind as registration requests and turns registration exchanges
 * into typed results. Three layers work together: sealed per-type classes, a generic class that
 * exposes the typed Data, and a non-generic base whose overloads all funnel into the (Identifier,
 * ReceiptBase) constructor, which hands the receipt to RegisterRequest. CreateRegistrationRequest
 * then combines the stored receipt with caller-supplied ids, number, date and subject into a
 * ReceiptRegistrationRequest. RegisterReceiptResult follows the same request/response/error
 * pattern as the location results, and it can also be built from an OperationResult.
 */
#region Using directives

using System;
using GarleLia.Results;
using WellaLio.Core.Data;

#endregion

namespace WellaLio
{
	/// <summary>
	/// One sealed class exists per receipt type. The implicit conversion lets a bare receipt be
	/// used where this request is expected. It maps null to null instead of constructing, because
	/// RegisterRequest would throw ArgumentNullException for null data.
	/// </summary>
	public sealed class RegisterCashRegisterReceiptRequest : RegisterReceiptRequest<CashRegisterReceipt>
	{
		public RegisterCashRegisterReceiptRequest( CashRegisterReceipt receipt ) : base( receipt ) { }

		public RegisterCashRegisterReceiptRequest( Identifier externalId, CashRegisterReceipt receipt ) :
			base( externalId, receipt )
		{ }

		public static implicit operator RegisterCashRegisterReceiptRequest( CashRegisterReceipt receipt )
		{
			return receipt == null ? null : new RegisterCashRegisterReceiptRequest( receipt );
		}
	}

	public sealed class RegisterParagonReceiptRequest : RegisterReceiptRequest<ParagonReceipt>
	{
		public RegisterParagonReceiptRequest( ParagonReceipt receipt ) : base( receipt ) { }

		public RegisterParagonReceiptRequest( Identifier externalId, ParagonReceipt receipt ) :
			base( externalId, receipt )
		{ }

		public static implicit operator RegisterParagonReceiptRequest( ParagonReceipt receipt )
		{
			return receipt == null ? null : new RegisterParagonReceiptRequest( receipt );
		}
	}

	public sealed class RegisterInvoiceReceiptRequest : RegisterReceiptRequest<InvoiceReceipt>
	{
		public RegisterInvoiceReceiptRequest( InvoiceReceipt receipt ) : base( receipt ) { }

		public RegisterInvoiceReceiptRequest( Identifier externalId, InvoiceReceipt receipt ) :
			base( externalId, receipt )
		{ }

		public static implicit operator RegisterInvoiceReceiptRequest( InvoiceReceipt receipt )
		{
			return receipt == null ? null : new RegisterInvoiceReceiptRequest( receipt );
		}
	}

	public sealed class RegisterInvoiceParagonReceiptRequest : RegisterReceiptRequest<InvoiceParagonReceipt>
	{
		public RegisterInvoiceParagonReceiptRequest( InvoiceParagonReceipt receipt ) : base( receipt ) { }

		public RegisterInvoiceParagonReceiptRequest( Identifier externalId, InvoiceParagonReceipt receipt ) :
			base( externalId, receipt )
		{ }

		public static implicit operator RegisterInvoiceParagonReceiptRequest( InvoiceParagonReceipt receipt )
		{
			return receipt == null ? null : new RegisterInvoiceParagonReceiptRequest( receipt );
		}
	}

	public sealed class RegisterInvalidReceiptRequest : RegisterReceiptRequest<InvalidReceipt>
	{
		public RegisterInvalidReceiptRequest( InvalidReceipt receipt ) : base( receipt ) { }

		public RegisterInvalidReceiptRequest( Identifier externalId, InvalidReceipt receipt ) :
			base( externalId, receipt )
		{ }

		public static implicit operator RegisterInvalidReceiptRequest( InvalidReceipt receipt )
		{
			return receipt == null ? null : new RegisterInvalidReceiptRequest( receipt );
		}
	}

	public sealed class RegisterDepositReceiptRequest : RegisterReceiptRequest<DepositReceipt>
	{
		public RegisterDepositReceiptRequest( DepositReceipt receipt ) : base( receipt ) { }

		public RegisterDepositReceiptRequest( Identifier externalId, DepositReceipt receipt ) :
			base( externalId, receipt )
		{ }

		public static implicit operator RegisterDepositReceiptRequest( DepositReceipt receipt )
		{
			return receipt == null ? null : new RegisterDepositReceiptRequest( receipt );
		}
	}

	public sealed class RegisterWithdrawReceiptRequest : RegisterReceiptRequest<WithdrawReceipt>
	{
		public RegisterWithdrawReceiptRequest( WithdrawReceipt receipt ) : base( receipt ) { }

		public RegisterWithdrawReceiptRequest( Identifier externalId, WithdrawReceipt receipt ) :
			base( externalId, receipt )
		{ }

		public static implicit operator RegisterWithdrawReceiptRequest( WithdrawReceipt receipt )
		{
			return receipt == null ? null : new RegisterWithdrawReceiptRequest( receipt );
		}
	}

	/// <summary>
	/// Data casts the stored receipt to TReceipt. Each sealed subclass above passes a receipt of
	/// its own TReceipt, so for them the cast matches.
	/// </summary>
	public class RegisterReceiptRequest<TReceipt>: RegisterReceiptRequest where TReceipt : ReceiptBase
	{
		/// <summary>
		/// The null external id is cast to Identifier so the call binds to the two-argument
		/// constructor.
		/// </summary>
		public RegisterReceiptRequest( ReceiptBase receipt ) : this( (Identifier)null, receipt ) { }

		public RegisterReceiptRequest( Identifier externalId, ReceiptBase receipt ) : base( externalId, receipt )
		{ }

		public new TReceipt Data => (TReceipt)base.Data;
	}

	/// <summary>
	/// Each receipt-type overload pair ends in the (Identifier, ReceiptBase) constructor. A receipt
	/// built through any path is therefore stored as ReceiptBase, and a null receipt is rejected in
	/// RegisterRequest.
	/// </summary>
	public class RegisterReceiptRequest : RegisterRequest
	{
		#region Construction

		/// <summary>
		/// Casting null to Identifier lets the call bind to the two-argument overload for the same
		/// receipt type, for example (Identifier, CashRegisterReceipt).
		/// </summary>
		public RegisterReceiptRequest( CashRegisterReceipt receipt ) : this( (Identifier)null, receipt ) { }

		/// <summary>
		/// The upcast to ReceiptBase is needed: without it this call would bind to this same
		/// constructor, since CashRegisterReceipt is its best match.
		/// </summary>
		public RegisterReceiptRequest( Identifier externalId, CashRegisterReceipt receipt ) :
			this( externalId, (ReceiptBase)receipt )
		{ }

		public RegisterReceiptRequest( ParagonReceipt receipt ) : this( (Identifier)null, receipt ) { }

		public RegisterReceiptRequest( Identifier externalId, ParagonReceipt receipt ) :
			this( externalId, (ReceiptBase)receipt )
		{ }

		public RegisterReceiptRequest( InvoiceReceipt receipt ) : this( (Identifier)null, receipt ) { }

		public RegisterReceiptRequest( Identifier externalId, InvoiceReceipt receipt ) :
			this( externalId, (ReceiptBase)receipt )
		{ }

		public RegisterReceiptRequest( InvoiceParagonReceipt receipt ) : this( (Identifier)null, receipt ) { }

		public RegisterReceiptRequest( Identifier externalId, InvoiceParagonReceipt receipt ) :
			this( externalId, (ReceiptBase)receipt )
		{ }

		public RegisterReceiptRequest( InvalidReceipt receipt ) : this( (Identifier)null, receipt ) { }

		public RegisterReceiptRequest( Identifier externalId, InvalidReceipt receipt ) :
			this( externalId, (ReceiptBase)receipt )
		{ }

		public RegisterReceiptRequest( DepositReceipt receipt ) : this( (Identifier)null, receipt ) { }

		public RegisterReceiptRequest( Identifier externalId, DepositReceipt receipt ) :
			this( externalId, (ReceiptBase)receipt )
		{ }

		public RegisterReceiptRequest( WithdrawReceipt receipt ) : this( (Identifier)null, receipt ) { }

		public RegisterReceiptRequest( Identifier externalId, WithdrawReceipt receipt ) :
			this( externalId, (ReceiptBase)receipt )
		{ }

		public RegisterReceiptRequest( ReceiptBase receipt ) : this( (Identifier)null, receipt ) { }

		public RegisterReceiptRequest( Identifier externalId, ReceiptBase receipt ) :
			base( externalId, receipt )
		{ }

		/// <summary>
		/// Hides RegisterRequest.Data with the receipt type. Every constructor path stores a
		/// ReceiptBase, so the cast matches.
		/// </summary>
		public new ReceiptBase Data => (ReceiptBase)base.Data;

		#endregion

		/// <summary>
		/// Requires non-null swId and subject; Data can't be null because the constructor rejects
		/// it. The id, receiptNumber and date come from the caller, and ExternalId comes from
		/// construction and may be null.
		/// </summary>
		internal ReceiptRegistrationRequest CreateRegistrationRequest( SWID swId, Guid id, ReceiptNumber receiptNumber,
		                                                   DateTimeOffset date, Subject subject )
		{
			if( swId == null ) throw new ArgumentNullException( nameof(swId) );
			if( subject == null ) throw new ArgumentNullException( nameof(subject) );

			// A new sending id is drawn on every call, so two calls with the same id still produce
			// different sending ids in their headers.
			Guid                              sendingId                = Guid.NewGuid();
			// When the subject's organization unit has a registration exception, the header is
			// built with location verification omitted.
			bool                              omitLocationVerification = subject.Identity.OrganizationUnit.HasRegistrationException;
			ReceiptRegistrationRequestHeader  header                   = new ReceiptRegistrationRequestHeader( date, swId, sendingId,
			                                                                                                   omitLocationVerification );
			// The stored receipt builds its own request payload from the same date, the receipt
			// number and the subject, so the header and receipt carry one date.
			ReceiptRegistrationRequestReceipt requestReceipt           = Data.CreateRequestReceipt( date, receiptNumber, subject );

			return new ReceiptRegistrationRequest( id, ExternalId, header, requestReceipt );
		}
	}

	public sealed class RegisterReceiptResult : RegisterResult
	{
		#region Construction
		public RegisterReceiptResult( RegisterReceiptResultRequest request ) : base( request ) { }

		public RegisterReceiptResult( RegisterReceiptResultRequest request,
		                              RegisterReceiptResultResponse response ) : base( request, response ) { }

		public RegisterReceiptResult( RegisterReceiptResultRequest request, GarleLiaError garleLiaError ) : base( request, garleLiaError ) { }

		public RegisterReceiptResult( RegisterReceiptResultRequest request, RegisterReceiptResultResponse response,
		                              GarleLiaError error, bool? isSuccessful ) : base( request, response, error, isSuccessful ) { }
		#endregion

		#region exposed Properties

		public new RegisterReceiptResultRequest Request => (RegisterReceiptResultRequest)base.Request;

		public new RegisterReceiptResultResponse Response => (RegisterReceiptResultResponse)base.Response;

		#endregion

		#region exposed Methods
		/// <summary>
		/// A missing response record yields a request-only result. Otherwise IsSuccessful picks the
		/// success overload, which takes Result, or the error overload, which takes Error.
		/// </summary>
		public static RegisterReceiptResult Create( ReceiptRegistrationRecordExchange exchange )
		{
			if( exchange == null ) throw new ArgumentNullException( nameof(exchange) );

			ReceiptRegistrationRequest  request  = exchange.RequestRecord.Request;
			RegisterReceiptResult       result;

			if( exchange.ResponseRecord != null )
			{
				ReceiptRegistrationResponse response = exchange.ResponseRecord.Response;
				result = response.IsSuccessful ? Create( request, response.Result ) : Create( request, response.Error );
			}
			else
			{
				result = Create( request );
			}

			return result;
		}

		public static RegisterReceiptResult Create( ReceiptRegistrationRequest request )
		{
			if( request == null ) throw new ArgumentNullException( nameof(request) );

			return new RegisterReceiptResult( RegisterReceiptResultRequest.FromRequest( request ) );
		}

		#endregion

		#region internal Methods
		/// <summary>
		/// Same success/error split as the exchange overload, but driven by an OperationResult. On
		/// failure, the GarleLiaError nested in result.Error becomes the result's error.
		/// </summary>
		internal static RegisterReceiptResult CreateFromResponse ( ReceiptRegistrationRequest request,
		                                                 OperationResult<ReceiptRegistrationResult> result )
		{
			if( request == null ) throw new ArgumentNullException( nameof(request) );
			if( result == null  ) throw new ArgumentNullException(  nameof(result) );

			return result.IsSuccessful ? Create( request, result.Result ) : Create( request, result.Error.GarleLiaError );
		}
		#endregion

		#region private Methods
		/// <summary>
		/// Private, so outside callers reach it only through the exchange overload or
		/// CreateFromResponse. RegisterReceiptResultResponse.FromResult converts the registration
		/// result into the response object.
		/// </summary>
		static RegisterReceiptResult Create( ReceiptRegistrationRequest request, ReceiptRegistrationResult result )
		{
			if( request == null ) throw new ArgumentNullException( nameof(request) );
			if( result == null  ) throw new ArgumentNullException( nameof(result) );

			RegisterReceiptResultRequest  resultRequest  = RegisterReceiptResultRequest.FromRequest( request );
			RegisterReceiptResultResponse resultResponse = RegisterReceiptResultResponse.FromResult( result );

			return new RegisterReceiptResult( resultRequest, resultResponse );
		}

		/// <summary>
		/// Keeps the request snapshot together with the error, with no response object.
		/// </summary>
		static RegisterReceiptResult Create( ReceiptRegistrationRequest request, GarleLiaError error )
		{
			if( request == null ) throw new ArgumentNullException( nameof(request) );
			if( error == null  ) throw new ArgumentNullException(  nameof(error) );

			return new RegisterReceiptResult( RegisterReceiptResultRequest.FromRequest( request ), error );
		}
		#endregion
	}
}
