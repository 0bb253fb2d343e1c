/*
 * Holds optional criteria for selecting registration exchanges, where each unset property imposes
 * no restriction, and tests a single exchange against them in Matches. Equality and hashing cover
 * all seven criteria, and DeepClone gives a copy whose reference-typed criteria are cloned too.
 */
using Adapters;
using WellaLio.Core.Data;
using System;

namespace WellaLio.Core.Data.Queries
{
	public sealed class RegistrationFilter : IEquatable<RegistrationFilter>, IDeepCloneable<RegistrationFilter>
	{
		public RegistrationType? Type { get; set; }

		public Guid? Id { get; set; }

		public ID ExternalId { get; set; }

		public DateTimeOffsetRange Date { get; set; }

		public ORPCode CashRegisterCode { get; set; }

		public ReceiptNumberRange ReceiptNumber { get; set; }

		public RegistrationRecordProcessStatus? ProcessStatus { get; set; }

		/// <summary>
		/// Nullable values are boxed into Mix(object), so an unset criterion contributes 0. The
		/// order of the Mix calls affects the result.
		/// </summary>
		public override int GetHashCode()
		{
			return new HashCodeBuilder()
				.Mix(Type)
				.Mix(Id)
				.Mix(ExternalId)
				.Mix(Date)
				.Mix(CashRegisterCode)
				.Mix(ReceiptNumber)
				.Mix(ProcessStatus)
				.ToHashCode();
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as RegistrationFilter);
		}

		public bool Equals(RegistrationFilter other)
		{
			return Equals(this, other);
		}

		/// <summary>
		/// Two nulls are equal. Otherwise each of the seven properties is compared with ==, so
		/// reference-typed criteria compare by whatever equality their types define.
		/// </summary>
		public static bool Equals(RegistrationFilter x, RegistrationFilter y)
		{
			if (ReferenceEquals(x, y))
			{
				return true;
			}

			if (x == null || y == null)
			{
				return false;
			}

			return x.Type == y.Type &&
				   x.Id == y.Id &&
				   x.ExternalId == y.ExternalId &&
				   x.Date == y.Date &&
				   x.CashRegisterCode == y.CashRegisterCode &&
				   x.ReceiptNumber == y.ReceiptNumber &&
				   x.ProcessStatus == y.ProcessStatus;
		}

		/// <summary>
		/// Value-typed criteria are copied directly, reference-typed ones go through their own
		/// DeepClone, and null stays null.
		/// </summary>
		public RegistrationFilter DeepClone()
		{
			return new RegistrationFilter
			{
				Type = this.Type,
				Id = this.Id,
				ExternalId = this.ExternalId?.DeepClone(),
				Date = this.Date?.DeepClone(),
				CashRegisterCode = this.CashRegisterCode?.DeepClone(),
				ReceiptNumber = this.ReceiptNumber?.DeepClone(),
				ProcessStatus = this.ProcessStatus
			};
		}

		internal bool Matches(RegistrationExchange registrationExchange)
		{
			if (registrationExchange == null)
			{
				throw new ArgumentNullException(nameof(registrationExchange));
			}

			// Type is checked only for receipt and location exchanges. An exchange of any other
			// subtype passes whatever Type is set.
			if (Type != null)
			{
				switch (registrationExchange)
				{
					case ReceiptRegistrationExchange receiptRegistrationExchange:
						if (Type.Value != RegistrationType.Receipt)
						{
							return false;
						}

						break;
					case LocationRegistrationExchange receiptRegistrationExchange:
						if (Type.Value != RegistrationType.Location)
						{
							return false;
						}

						break;
				}
			}

			if (Id.HasValue)
			{
				if (registrationExchange.Request.Id != Id.Value)
				{
					return false;
				}
			}

			if (ExternalId != null)
			{
				if (registrationExchange.Request.ExternalId != ExternalId)
				{
					return false;
				}
			}

			// The date range is tested against the creation date in the request data.
			if (Date != null)
			{
				if (!Date.Contains(registrationExchange.Request.Data.CreateDate))
				{
					return false;
				}
			}

			if (CashRegisterCode != null)
			{
				if (registrationExchange.Request.Data.CashRegisterCode != CashRegisterCode)
				{
					return false;
				}
			}

			// The receipt number only restricts receipt exchanges, and other exchanges are not
			// rejected by it.
			if (ReceiptNumber != null)
			{
				if (registrationExchange is ReceiptRegistrationExchange receiptRegistrationExchange)
				{
					if (!ReceiptNumber.Contains(receiptRegistrationExchange.Request.Data.ReceiptNumber))
					{
						return false;
					}
				}
			}

			// Status is read from the response. Processed needs a successful response, Failed an
			// unsuccessful one, and Unfinished no response at all. Unprocessed accepts either no
			// response or an unsuccessful one, so it covers both Unfinished and Failed.
			if (ProcessStatus != null)
			{
				switch (ProcessStatus.Value)
				{
					case RegistrationRecordProcessStatus.Processed:
						if (registrationExchange.Response == null)
						{
							return false;
						}

						if (registrationExchange.Response.IsSuccessful == false)
						{
							return false;
						}

						break;
					case RegistrationRecordProcessStatus.Unprocessed:
						if (registrationExchange.Response != null && registrationExchange.Response.IsSuccessful)
						{
							return false;
						}

						break;
					case RegistrationRecordProcessStatus.Unfinished:
						if (registrationExchange.Response != null)
						{
							return false;
						}

						break;
					case RegistrationRecordProcessStatus.Failed:
						if (registrationExchange.Response == null)
						{
							return false;
						}

						if (registrationExchange.Response.IsSuccessful)
						{
							return false;
						}

						break;
					// A status outside these four throws instead of matching.
					default:
						throw new NotImplementedException();
				}
			}

			return true;
		}

		#region IDeepCloneable

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion IDeepCloneable
	}
}
