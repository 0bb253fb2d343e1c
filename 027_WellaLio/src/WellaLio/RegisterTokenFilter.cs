/*
 * Describes criteria for selecting register tokens and tests one token against them in Matches.
 * Each criterion is optional: a null property imposes no constraint, and a token matches only when
 * it passes every non-null one. Most criteria are checked against the token's RequestContext,
 * while State is checked against the token's own RegisterState. Equality and hashing cover all
 * seven properties. DeepClone copies the value properties and calls DeepClone on each non-null
 * reference property.
 */
using System;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Services;

namespace WellaLio
{
    public sealed class RegisterTokenFilter : IEquatable<RegisterTokenFilter>, IDeepCloneable<RegisterTokenFilter>, IDeepCloneable
    {
        /// <summary>
        /// Gets or sets type of registration.
        /// </summary>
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

        public RegisterTokenFilterState? State { get; set; }

        /// <summary>
        /// Hash and equality use all seven settable properties, so a filter used as a dictionary
        /// key must not be changed afterwards.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(Type, Id, ExternalId, Date, CashRegisterCode, ReceiptNumber, State);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as RegisterTokenFilter);
        }

        public bool Equals(RegisterTokenFilter other)
        {
            return Equals(this, other);
        }

        public static bool Equals(RegisterTokenFilter x, RegisterTokenFilter y)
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

            // Reference properties are compared with ==, so the result depends on the operators
            // those types define.
            return x.Type == y.Type &&
                x.Id == y.Id &&
                x.ExternalId == y.ExternalId &&
                x.Date == y.Date &&
                x.CashRegisterCode == y.CashRegisterCode &&
                x.ReceiptNumber == y.ReceiptNumber &&
                x.State == y.State;
        }

        public RegisterTokenFilter DeepClone()
        {
            // Through the ?. calls, null reference properties stay null in the clone.
            return new RegisterTokenFilter
            {
                Type = Type,
                Id = Id,
                ExternalId = ExternalId?.DeepClone(),
                Date = Date?.DeepClone(),
                CashRegisterCode = CashRegisterCode?.DeepClone(),
                ReceiptNumber = ReceiptNumber?.DeepClone(),
                State = State
            };
        }

        /// <summary>
        /// A null token throws ArgumentNullException before any criterion is read.
        /// </summary>
        internal bool Matches(IRegisterToken registerToken)
        {
            if (registerToken is null)
            {
                throw new ArgumentNullException(nameof(registerToken));
            }

            // Checks run in order and stop at the first criterion that fails.
            if (Type is not null && registerToken.RequestContext.Type != Type)
            {
                return false;
            }

            if (Id is not null && registerToken.RequestContext.Id != Id)
            {
                return false;
            }

            if (ExternalId is not null &&
                registerToken.RequestContext.ExternalId != ExternalId)
            {
                return false;
            }

            // Date matches when the range contains the request's creation date, not by equality.
            if (Date is not null && !Date.Contains(registerToken.RequestContext.CreateDate))
            {
                return false;
            }

            if (CashRegisterCode is not null &&
                registerToken.RequestContext.CashRegisterCode != CashRegisterCode)
            {
                return false;
            }

            // The receipt-number criterion applies only to receipt tokens. A token of any other
            // type passes it whatever ReceiptNumber holds; for example, a location token passes
            // any range.
            if (ReceiptNumber is not null &&
                registerToken.RequestContext.Type == RegistrationType.Receipt &&
                !ReceiptNumber.Contains(registerToken.RequestContext.ReceiptNumber.Value))
            {
                return false;
            }

            if (State is not null)
            {
                // Every state except Unprocessed requires the token's RegisterState to be the
                // member with the same name.
                switch (State.Value)
                {
                    case RegisterTokenFilterState.Created:
                        {
                            if (registerToken.State != RegisterState.Created)
                            {
                                return false;
                            }
                        }
                        break;

                    case RegisterTokenFilterState.Initializing:
                        {
                            if (registerToken.State != RegisterState.Initializing)
                            {
                                return false;
                            }
                        }
                        break;

                    case RegisterTokenFilterState.InitializeFailed:
                        {
                            if (registerToken.State != RegisterState.InitializeFailed)
                            {
                                return false;
                            }
                        }
                        break;

                    case RegisterTokenFilterState.Initialized:
                        {
                            if (registerToken.State != RegisterState.Initialized)
                            {
                                return false;
                            }
                        }
                        break;

                    case RegisterTokenFilterState.Processing:
                        {
                            if (registerToken.State != RegisterState.Processing)
                            {
                                return false;
                            }
                        }
                        break;

                    case RegisterTokenFilterState.ProcessFailed:
                        {
                            if (registerToken.State != RegisterState.ProcessFailed)
                            {
                                return false;
                            }
                        }
                        break;

                    case RegisterTokenFilterState.Processed:
                        {
                            if (registerToken.State != RegisterState.Processed)
                            {
                                return false;
                            }
                        }
                        break;

                    case RegisterTokenFilterState.Canceled:
                        {
                            if (registerToken.State != RegisterState.Canceled)
                            {
                                return false;
                            }
                        }
                        break;

                    case RegisterTokenFilterState.Faulted:
                        {
                            if (registerToken.State != RegisterState.Faulted)
                            {
                                return false;
                            }
                        }
                        break;

                    // Unprocessed is the one negative test. It matches every state other than
                    // Processed, including Created, the failed states, Canceled and Faulted.
                    case RegisterTokenFilterState.Unprocessed:
                        {
                            if (registerToken.State == RegisterState.Processed)
                            {
                                return false;
                            }
                        }
                        break;

                    // A State value outside the enum's named members throws instead of matching.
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
