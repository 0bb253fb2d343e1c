/*
 * Selects registration exchanges by optional criteria and tests one exchange in Matches. A null
 * property imposes no constraint. An exchange matches only when it passes every set criterion,
 * checked in order and stopping at the first failure. Request fields come from
 * registration.Request and its Data, and ProcessStatus is judged from whether
 * registration.Response exists and whether it succeeded. Equality and hashing cover all seven
 * properties, and DeepClone calls DeepClone on each non-null reference property.
 */
using System;
using WellaLio.Core.Data;

namespace WellaLio
{
    public sealed class RegistrationFilter : IEquatable<RegistrationFilter>, IDeepCloneable<RegistrationFilter>, IDeepCloneable
    {
        public RegistrationType? Type { get; set; }

        /// <summary>
        /// Request id.
        /// </summary>
        public Guid? Id { get; set; }

        /// <summary>
        /// Request external id.
        /// </summary>
        public Identifier ExternalId { get; set; }

        /// <summary>
        /// Request creation date.
        /// </summary>
        public DateTimeOffsetRange Date { get; set; }

        public ORPCode CashRegisterCode { get; set; }

        public ReceiptNumberRange ReceiptNumber { get; set; }

        public RegistrationRecordProcessStatus? ProcessStatus { get; set; }

        public override int GetHashCode()
        {
            return HashCode.Combine(Type, Id, ExternalId, Date, CashRegisterCode, ReceiptNumber, ProcessStatus);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as RegistrationFilter);
        }

        public bool Equals(RegistrationFilter other)
        {
            return Equals(this, other);
        }

        public static bool Equals(RegistrationFilter x, RegistrationFilter y)
        {
            if (object.ReferenceEquals(x, y))
            {
                return true;
            }

            if (x is null ||
                y is null)
            {
                return false;
            }

            // Reference properties are compared with ==, so the outcome follows the operators
            // those types define.
            return x.Type == y.Type &&
                x.Id == y.Id &&
                x.ExternalId == y.ExternalId &&
                x.Date == y.Date &&
                x.CashRegisterCode == y.CashRegisterCode &&
                x.ReceiptNumber == y.ReceiptNumber &&
                x.ProcessStatus == y.ProcessStatus;
        }

        public RegistrationFilter DeepClone()
        {
            return new RegistrationFilter
            {
                Type = Type,
                Id = Id,
                ExternalId = ExternalId?.DeepClone(),
                Date = Date?.DeepClone(),
                CashRegisterCode = CashRegisterCode?.DeepClone(),
                ReceiptNumber = ReceiptNumber?.DeepClone(),
                ProcessStatus = ProcessStatus
            };
        }

        /// <summary>
        /// A null exchange throws ArgumentNullException before any criterion is read.
        /// </summary>
        internal bool Matches(RegistrationExchange registration)
        {
            if (registration is null)
            {
                throw new ArgumentNullException(nameof(registration));
            }

            // Type is matched by the exchange's runtime class. An exchange that is neither a
            // receipt nor a location exchange passes this check whatever Type holds.
            if (Type is not null)
            {
                if (registration is ReceiptRegistrationExchange &&
                    Type != RegistrationType.Receipt)
                {
                    return false;
                }

                if (registration is LocationRegistrationExchange &&
                    Type != RegistrationType.Location)
                {
                    return false;
                }
            }

            if (Id is not null && registration.Request.Id != Id)
            {
                return false;
            }

            if (ExternalId is not null &&
                registration.Request.ExternalId != ExternalId)
            {
                return false;
            }

            // Dates match when the range contains the request's creation date.
            if (Date is not null &&
                !Date.Contains(registration.Request.Data.CreateDate))
            {
                return false;
            }

            if (CashRegisterCode is not null &&
                registration.Request.Data.CashRegisterCode != CashRegisterCode)
            {
                return false;
            }

            // Receipt numbers are checked only on receipt exchanges; every other exchange passes
            // this criterion.
            if (this.ReceiptNumber is not null &&
                registration is ReceiptRegistrationExchange receiptRegistration &&
                !ReceiptNumber.Contains(receiptRegistration.Request.Data.ReceiptNumber))
            {
                return false;
            }

            if (ProcessStatus is not null)
            {
                // Processed needs a successful response, Failed an unsuccessful one, Unfinished no
                // response, and Unprocessed anything other than a successful one. For example, a
                // response with IsSuccessful false matches Failed and Unprocessed but not
                // Processed or Unfinished.
                switch (ProcessStatus.Value)
                {
                    case RegistrationRecordProcessStatus.Processed:
                        {
                            if (registration.Response is null ||
                                !registration.Response.IsSuccessful)
                            {
                                return false;
                            }
                        }
                        break;

                    case RegistrationRecordProcessStatus.Unprocessed:
                        {
                            if (registration.Response is not null &&
                                registration.Response.IsSuccessful)
                            {
                                return false;
                            }
                        }
                        break;

                    case RegistrationRecordProcessStatus.Unfinished:
                        {
                            if (registration.Response is not null)
                            {
                                return false;
                            }
                        }
                        break;

                    case RegistrationRecordProcessStatus.Failed:
                        {
                            if (registration.Response is null ||
                                registration.Response.IsSuccessful)
                            {
                                return false;
                            }
                        }
                        break;

                    // A value outside the enum's named members throws instead of matching.
                    default:
                        {
                            throw new InvalidOperationException();
                        }
                }
            }

            return true;
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
