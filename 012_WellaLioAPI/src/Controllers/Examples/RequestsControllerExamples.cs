/*
 * Supplies the Swashbuckle example payloads for the receipt- and location-registration request
 * endpoints: success, queued and failed registration results, problem-details errors, and one
 * request body per receipt kind. Each provider builds a new object graph on every GetExamples
 * call, so timestamps taken from Now differ between calls. The receipt result examples share one
 * abstract base whose helper methods build the same request and response data. The location result
 * examples share a template-method base that asks each subclass for only its Location. The
 * combined list providers instantiate the individual providers and call their GetExamples, so the
 * individual ones are the single source of each sample.
 */
using Swashbuckle.AspNetCore.Filters;
using System;
using System.Collections.Generic;

namespace WellaLio.API.Controllers.Examples
{
    /// <summary>
    /// Only a container: it holds no state or members of its own, and every nested class implements
    /// IExamplesProvider for one payload type.
    /// </summary>
    internal sealed class RequestsControllerExamples
    {
        internal sealed class RegisterResultDTOsExample : IExamplesProvider<List<DTOs.RegisterResultDTO>>
        {
            public List<DTOs.RegisterResultDTO> GetExamples()
            {
                // The list's element type is DTOs.RegisterResultDTO, so each result is cast
                // explicitly; receipt results come first, then the three location results in
                // physical-address, GPS, other order.
                return new List<DTOs.RegisterResultDTO>()
                {
                    (DTOs.RegisterResultDTO)new SuccessfulyProcessedRegisterCashRegisterReceiptResultDTOExample().GetExamples(),
                    (DTOs.RegisterResultDTO)new AcceptedRegisterCashRegisterReceiptResultDTOExample().GetExamples(),
                    (DTOs.RegisterResultDTO)new FailedProcessedRegisterCashRegisterReceiptResultDTOExample().GetExamples(),
                    (DTOs.RegisterResultDTO)new RegisterPhysicalAddressLocationResultDTOExample().GetExamples(),
                    (DTOs.RegisterResultDTO)new RegisterGpsLocationResultDTOExample().GetExamples(),
                    (DTOs.RegisterResultDTO)new RegisterOtherLocationResultDTOExample().GetExamples()
                };
            }
        }

        /// <summary>
        /// Reuses the three receipt result providers directly, with no cast needed because they
        /// already return DTOs.RegisterReceiptResultDTO.
        /// </summary>
        internal sealed class RegisterReceiptResultDTOsExample : IExamplesProvider<List<DTOs.RegisterReceiptResultDTO>>
        {
            public List<DTOs.RegisterReceiptResultDTO> GetExamples()
            {
                return new List<DTOs.RegisterReceiptResultDTO>()
                {
                    new SuccessfulyProcessedRegisterCashRegisterReceiptResultDTOExample().GetExamples(),
                    new AcceptedRegisterCashRegisterReceiptResultDTOExample().GetExamples(),
                    new FailedProcessedRegisterCashRegisterReceiptResultDTOExample().GetExamples(),
                };
            }
        }

        internal sealed class ProblemDetailsExExample : IExamplesProvider<DTOs.ProblemDetails.ApiProblemDetails>
        {
            public DTOs.ProblemDetails.ApiProblemDetails GetExamples()
            {
                // The fields are fixed literals typed straight into the object; nothing is read
                // from a real request or error.
                return new DTOs.ProblemDetails.ApiProblemDetails()
                {
                    Title = "Internal server error",
                    TraceId = "0HLLN8QFOGJQN:00000002",
                    Detail = "Tlačiareň 'pdf12' nebola nájdená.",
                    Instance = "/api/v1/requests/receipts/cash_register",
                    Status = 500
                };
            }
        }

        internal sealed class ReceiptNotFoundProblemDetailsExample : IExamplesProvider<DTOs.ProblemDetails.ReceiptNotFoundProblemDetails>
        {
            public DTOs.ProblemDetails.ReceiptNotFoundProblemDetails GetExamples()
            {
                // Uses the parameterless constructor with no initializer, so every shown value
                // comes from that type's own defaults.
                return new DTOs.ProblemDetails.ReceiptNotFoundProblemDetails();
            }
        }

        internal sealed class RegisterCashRegisterReceiptValidationProblemDetailsExample : IExamplesProvider<DTOs.ProblemDetails.ApiValidationProblemDetails>
        {
            public DTOs.ProblemDetails.ApiValidationProblemDetails GetExamples()
            {
                // Keys are property paths into the request model; "Items[0].Name" points at the
                // Name of the first element of Items, and each key maps to an array so one field
                // can carry several messages.
                Dictionary<string, string[]> errors = new Dictionary<string, string[]>();
                errors.Add("Items[0].Name", new[] { "Názov nesmie byť prázdny." });

                // The errors dictionary goes to the constructor while Title and Status are set
                // afterwards by the object initializer.
                return new DTOs.ProblemDetails.ApiValidationProblemDetails(errors)
                {
                    Title = "One or more validation errors occurred.",
                    Status = 400
                };
            }
        }

        /// <summary>
        /// Holds no state: each call to the helpers returns a new instance, so subclasses never
        /// share or mutate one request object.
        /// </summary>
        internal abstract class RegisterCashRegisterReceiptResultDTOExampleBase : IExamplesProvider<DTOs.RegisterReceiptResultDTO>
        {
            /// <summary>
            /// Subclasses decide the outcome fields (IsSuccessful, Error, Response) and call the
            /// protected helpers for the data they include.
            /// </summary>
            public abstract DTOs.RegisterReceiptResultDTO GetExamples();

            protected DTOs.ReceiptRegistrationDataDTO CreateRequestData()
            {
                // Holds the rate as the whole number 20, the same rate the request-body examples
                // write as 20.00m.
                int vatRatePercentage = 20;

                // The money figures agree with each other: item Price 2.58 equals Amount;
                // TaxBaseBasic 2.15 plus BasicVatAmount 0.43 gives 2.58, and 2.15 × 0.20 = 0.43.
                // The payment of 2.60 minus 2.58 leaves the 0.02 RoundingAmount. CreateDate and
                // IssueDate are the same fixed instant with a +2 hour offset, and the OKP and PKP
                // strings are fixed literals, not computed here.
                var request = new DTOs.ReceiptRegistrationDataDTO()
                {
                    ReceiptType = WellaLio.Core.Data.ReceiptType.CashRegister,
                    Items = new()
                    {
                        new()
                        {
                            // Price is UnitPrice times Quantity.Amount: 1.29 × 2.0000 = 2.58; the
                            // nulls mark optional item fields left unset.
                            Type = WellaLio.Core.Data.ReceiptItemType.Positive,
                            Name = "Coca Cola 0.25l",
                            Price = 2.58m,
                            UnitPrice = 1.29m,
                            Quantity = new()
                            {
                                Amount = 2.0000m,
                                Unit = "ks"
                            },
                            ReferenceReceiptId = null,
                            VatRate = vatRatePercentage,
                            SpecialRegulation = null,
                            VoucherNumber = null,
                            Seller = null,
                            Description = "Najlepšie chutí s Mentos."
                        }
                    },
                    Payments = new()
                    {
                        new()
                        {
                            // This payment is 2.60, not the 2.58 used in the request-body
                            // examples, so the 0.02 difference matches RoundingAmount.
                            Name = "Hotovosť",
                            Amount = 2.60m
                        }
                    },
                    HeaderText = "Hlavička dokladu",
                    FooterText = "Pätička dokladu",
                    CreateDate = new DateTimeOffset(2019, 04, 02, 09, 56, 59, 319, TimeSpan.FromHours(2)),
                    DIC = "1234567890",
                    CashRegisterCode = "88812345678900001",
                    Amount = 2.58m,
                    IssueDate = new DateTimeOffset(2019, 04, 02, 09, 56, 59, 319, TimeSpan.FromHours(2)),
                    ReceiptNumber = 2,
                    InvoiceNumber = null,
                    ParagonNumber = null,
                    ICDPH = "SK1234567890",
                    ICO = "76543210",
                    BasicVatAmount = 0.43m,
                    ReducedVatAmount = null,
                    SecondReducedVatAmount = null,
                    TaxFreeAmount = null,
                    TaxBaseBasic = 2.15m,
                    TaxBaseReduced = null,
                    TaxBaseSecondReduced = null,
                    NonTaxableAmount = null,
                    RoundingAmount = 0.02m,
                    // PoP
                    OKP = "04eacca4-6ff07dea-c2c85513-28181bb6-f46edcb0",
                    PKP = "GYTIYJs5LL1uYIJJZa1Drt5U138nMsKfWn8lAbwwoGoRnhWWvoKUcqlyvH1kj97zpldDvzgWRGM0RHerb+an8CqLO5TfDHzJFGyV36EJA9i1fWl+kFofWjmuRLsTvumJPYaBTjHroL7lvyZbSZUF6CWnYOpPkmeNnQR7QZHhQDJrrtQUz9/yWQ6wvzjLK5gic3lh/l0bvtRKfUeSYis4xIwII2N+N/zCn1Py/lj9f6QgEDECT0+uh1sU8XN/ALrrtaHUfeNxWhNDOJu6+yov1OiUdi1Zw5FsVRMrmn56eo8BO1igaa1HakGTae5bNPwbZZWvDawIU6qNqiVhjwrguw==",
                };

                return request;
            }

            /// <summary>
            /// Only the Id is set; the example response carries no other receipt data.
            /// </summary>
            protected DTOs.ReceiptRegistrationResultReceiptDataDTO CreateResponseData()
            {
                return new DTOs.ReceiptRegistrationResultReceiptDataDTO()
                {
                    Id = "O-7DBCDA8A56EE426DBCDA8A56EE426D1A"
                };

            }
        }

        internal sealed class SuccessfulyProcessedRegisterCashRegisterReceiptResultDTOExample : RegisterCashRegisterReceiptResultDTOExampleBase
        {
            public override DTOs.RegisterReceiptResultDTO GetExamples()
            {
                // Marks success with IsSuccessful true, no Error, and both Request and Response
                // filled; the dates use DateTimeOffset.Now and SendingCount is 1.
                var result = new DTOs.RegisterReceiptResultDTO()
                {
                    Error = null,
                    IsSuccessful = true,
                    Request = new DTOs.RegisterReceiptResultRequestDTO()
                    {
                        Data = CreateRequestData(),
                        Date = DateTimeOffset.Now,
                        SendingCount = 1
                    },
                    Response = new DTOs.RegisterReceiptResultResponseDTO()
                    {
                        Data = CreateResponseData(),
                        ProcessDate = DateTimeOffset.Now,
                    }
                };

                return result;
            }
        }

        internal sealed class AcceptedRegisterCashRegisterReceiptResultDTOExample : RegisterCashRegisterReceiptResultDTOExampleBase
        {
            public override DTOs.RegisterReceiptResultDTO GetExamples()
            {
                // Differs from the success case only by leaving the nullable IsSuccessful null and
                // Response null, while the Request with its data is still present and Error stays
                // null.
                var result = new DTOs.RegisterReceiptResultDTO()
                {
                    Error = null,
                    IsSuccessful = null,
                    Request = new DTOs.RegisterReceiptResultRequestDTO()
                    {
                        Data = CreateRequestData(),
                        Date = DateTimeOffset.Now,
                        SendingCount = 1
                    },
                    Response = null,
                };

                return result;
            }
        }

        internal sealed class FailedProcessedRegisterCashRegisterReceiptResultDTOExample : RegisterCashRegisterReceiptResultDTOExampleBase
        {
            public override DTOs.RegisterReceiptResultDTO GetExamples()
            {
                // A failure sets IsSuccessful false and fills Error with a code and message, keeps
                // the Request, and leaves Response null.
                var result = new DTOs.RegisterReceiptResultDTO()
                {
                    Error = new DTOs.GarleLiaErrorDTO()
                    {
                        Code = -2,
                        Message = "Zlé vstupné hodnoty"
                    },
                    IsSuccessful = false,
                    Request = new DTOs.RegisterReceiptResultRequestDTO()
                    {
                        Data = CreateRequestData(),
                        Date = DateTimeOffset.Now,
                        SendingCount = 1
                    },
                    Response = null
                };

                return result;
            }
        }

        /// <summary>
        /// The return type is the shared context type, but the object built is the
        /// cash-register-specific subclass, so the example shows that concrete shape.
        /// </summary>
        internal sealed class RegisterCashRegisterReceiptRequestContextDTOExample : IExamplesProvider<DTOs.RegisterReceiptRequestContextDTO>
        {
            public DTOs.RegisterReceiptRequestContextDTO GetExamples()
            {
                // The lists are created empty and handed to the receipt; the later Add calls fill
                // them through receipt.Items and receipt.Payments, which reference these same list
                // instances.
                List<DTOs.ReceiptItemDTO> items = new();
                List<DTOs.ReceiptPaymentDTO> payments = new();

                var item = new DTOs.ReceiptItemDTO
                {
                    Name = "Coca Cola 0.25l",
                    Type = WellaLio.Core.Data.ReceiptItemType.Positive,
                    UnitPrice = 1.29m,
                    Quantity = new()
                    {
                        Amount = 2.0000m,
                        Unit = "ks"
                    },
                    Price = 2.58m,
                    VatRate = 20.00m,
                    Description = "Najlepšie chutí s Mentos."
                };

                var payment = new DTOs.ReceiptPaymentDTO
                {
                    Name = "Hotovosť",
                    Amount = 2.58m
                };

                // Unlike the result examples, this request carries only what the client sends
                // (type, texts, items, payments, register code) and no tax totals, numbers or
                // proof strings.
                var receipt = new DTOs.CashRegisterReceiptDTO
                {
                    ReceiptType = WellaLio.Core.Data.ReceiptType.CashRegister,
                    HeaderText = "Hlavička dokladu",
                    FooterText = "Pätička dokladu",
                    Items = items,
                    Payments = payments,
                    CashRegisterCode = "88812345678900001",
                };

                // Adding after construction works only because Items and Payments hold the same
                // list objects assigned above; assigning new lists instead would leave these
                // locals empty.
                receipt.Items.Add(item);
                receipt.Payments.Add(payment);

                // Wraps the receipt in two layers: the request DTO holds Data, and the context DTO
                // holds the request.
                var registerReceiptRequest = new DTOs.RegisterCashRegisterReceiptRequestContextDTO()
                {
                    Request = new DTOs.RegisterCashRegisterReceiptRequestDTO
                    {
                        Data = receipt
                    }
                };

                return registerReceiptRequest;
            }
        }

        /// <summary>
        /// Builds the same item, payment and list wiring as the cash-register example; only the
        /// receipt class, the ReceiptType value and the context types differ.
        /// </summary>
        internal sealed class RegisterInvalidReceiptRequestContextDTOExample : IExamplesProvider<DTOs.RegisterReceiptRequestContextDTO>
        {
            public DTOs.RegisterReceiptRequestContextDTO GetExamples()
            {
                List<DTOs.ReceiptItemDTO> items = new();
                List<DTOs.ReceiptPaymentDTO> payments = new();

                var item = new DTOs.ReceiptItemDTO
                {
                    Name = "Coca Cola 0.25l",
                    Type = WellaLio.Core.Data.ReceiptItemType.Positive,
                    UnitPrice = 1.29m,
                    Quantity = new()
                    {
                        Amount = 2.0000m,
                        Unit = "ks"
                    },
                    Price = 2.58m,
                    VatRate = 20.00m,
                    Description = "Najlepšie chutí s Mentos."
                };

                var payment = new DTOs.ReceiptPaymentDTO
                {
                    Name = "Hotovosť",
                    Amount = 2.58m
                };

                // ReceiptType is set to Invalid here, matching the InvalidReceiptDTO class that
                // carries it.
                var receipt = new DTOs.InvalidReceiptDTO
                {
                    ReceiptType = WellaLio.Core.Data.ReceiptType.Invalid,
                    HeaderText = "Hlavička dokladu",
                    FooterText = "Pätička dokladu",
                    Items = items,
                    Payments = payments,
                    CashRegisterCode = "88812345678900001"
                };

                receipt.Items.Add(item);
                receipt.Payments.Add(payment);

                var registerInvalidReceiptRequest = new DTOs.RegisterInvalidReceiptRequestContextDTO()
                {
                    Request = new DTOs.RegisterInvalidReceiptRequestDTO
                    {
                        Data = receipt
                    }
                };

                return registerInvalidReceiptRequest;
            }
        }

        /// <summary>
        /// Same item and payment setup as the cash-register example, adding the fields specific to
        /// a paragon receipt.
        /// </summary>
        internal sealed class RegisterParagonReceiptRequestContextDTOExample : IExamplesProvider<DTOs.RegisterParagonReceiptRequestContextDTO>
        {
            public DTOs.RegisterParagonReceiptRequestContextDTO GetExamples()
            {
                List<DTOs.ReceiptItemDTO> items = new();
                List<DTOs.ReceiptPaymentDTO> payments = new();

                var item = new DTOs.ReceiptItemDTO
                {
                    Name = "Coca Cola 0.25l",
                    Type = WellaLio.Core.Data.ReceiptItemType.Positive,
                    UnitPrice = 1.29m,
                    Quantity = new()
                    {
                        Amount = 2.0000m,
                        Unit = "ks"
                    },
                    Price = 2.58m,
                    VatRate = 20.00m,
                    Description = "Najlepšie chutí s Mentos."
                };

                var payment = new DTOs.ReceiptPaymentDTO
                {
                    Name = "Hotovosť",
                    Amount = 2.58m
                };

                // IssueDate is computed from DateTime.Now minus two days, so it moves with the
                // clock and always lies two days before the moment the example is built;
                // ParagonNumber is fixed at 1.
                var receipt = new DTOs.ParagonReceiptDTO
                {
                    ReceiptType = WellaLio.Core.Data.ReceiptType.Paragon,
                    HeaderText = "Hlavička dokladu",
                    FooterText = "Pätička dokladu",
                    Items = items,
                    Payments = payments,
                    CashRegisterCode = "88812345678900001",
                    ParagonNumber = 1,
                    IssueDate = DateTime.Now.AddDays(-2),
                };

                receipt.Items.Add(item);
                receipt.Payments.Add(payment);

                var registerParagonReceiptRequest = new DTOs.RegisterParagonReceiptRequestContextDTO()
                {
                    Request = new DTOs.RegisterParagonReceiptRequestDTO
                    {
                        Data = receipt
                    }
                };

                return registerParagonReceiptRequest;
            }
        }

        /// <summary>
        /// An invoice receipt here has no item or payment lists, only a total Amount and an
        /// InvoiceNumber.
        /// </summary>
        internal sealed class RegisterInvoiceReceiptRequestContextDTOExample : IExamplesProvider<DTOs.RegisterInvoiceReceiptRequestContextDTO>
        {
            public DTOs.RegisterInvoiceReceiptRequestContextDTO GetExamples()
            {
                // Amount 599.99 is a total given directly; there are no items for it to be summed
                // from.
                var receipt = new DTOs.InvoiceReceiptDTO
                {
                    ReceiptType = WellaLio.Core.Data.ReceiptType.Invoice,
                    HeaderText = "Hlavička dokladu",
                    FooterText = "Pätička dokladu",
                    CashRegisterCode = "88812345678900001",
                    Amount = 599.99m,
                    InvoiceNumber = "FA-0001"
                };

                var registerInvoiceReceiptRequest = new DTOs.RegisterInvoiceReceiptRequestContextDTO()
                {
                    Request = new DTOs.RegisterInvoiceReceiptRequestDTO
                    {
                        Data = receipt
                    }
                };

                return registerInvoiceReceiptRequest;
            }
        }

        /// <summary>
        /// Combines the invoice fields (Amount, InvoiceNumber) with the paragon fields
        /// (ParagonNumber, IssueDate), again without items or payments.
        /// </summary>
        internal sealed class RegisterInvoiceParagonReceiptRequestContextDTOExample : IExamplesProvider<DTOs.RegisterInvoiceParagonReceiptRequestContextDTO>
        {
            public DTOs.RegisterInvoiceParagonReceiptRequestContextDTO GetExamples()
            {
                // IssueDate again uses DateTime.Now.AddDays(-2), so the sample date shifts with
                // each call.
                var receipt = new DTOs.InvoiceParagonReceiptDTO
                {
                    ReceiptType = WellaLio.Core.Data.ReceiptType.InvoiceParagon,
                    HeaderText = "Hlavička dokladu",
                    FooterText = "Pätička dokladu",
                    CashRegisterCode = "88812345678900001",
                    Amount = 599.99m,
                    InvoiceNumber = "FA-0001",
                    ParagonNumber = 1,
                    IssueDate = DateTime.Now.AddDays(-2),
                };

                var registerInvoiceParagonReceiptRequest = new DTOs.RegisterInvoiceParagonReceiptRequestContextDTO()
                {
                    Request = new DTOs.RegisterInvoiceParagonReceiptRequestDTO
                    {
                        Data = receipt
                    }
                };

                return registerInvoiceParagonReceiptRequest;
            }
        }

        /// <summary>
        /// A deposit carries only a positive Amount of 10.00 beside the shared header, footer and
        /// register code.
        /// </summary>
        internal sealed class RegisterDepositReceiptRequestContextDTOExample : IExamplesProvider<DTOs.RegisterDepositReceiptRequestContextDTO>
        {
            public DTOs.RegisterDepositReceiptRequestContextDTO GetExamples()
            {
                var receipt = new DTOs.DepositReceiptDTO
                {
                    ReceiptType = WellaLio.Core.Data.ReceiptType.Deposit,
                    HeaderText = "Hlavička dokladu",
                    FooterText = "Pätička dokladu",
                    CashRegisterCode = "88812345678900001",
                    Amount = 10.00m
                };

                var registerDepositReceiptRequest = new DTOs.RegisterDepositReceiptRequestContextDTO()
                {
                    Request = new DTOs.RegisterDepositReceiptRequestDTO
                    {
                        Data = receipt
                    }
                };

                return registerDepositReceiptRequest;
            }
        }

        /// <summary>
        /// Mirrors the deposit example, differing in receipt type and in the sign of Amount.
        /// </summary>
        internal sealed class RegisterWithdrawReceiptRequestContextDTOExample : IExamplesProvider<DTOs.RegisterWithdrawReceiptRequestContextDTO>
        {
            public DTOs.RegisterWithdrawReceiptRequestContextDTO GetExamples()
            {
                // Amount is -10.00, the negative counterpart of the deposit example's 10.00.
                var receipt = new DTOs.WithdrawReceiptDTO
                {
                    ReceiptType = WellaLio.Core.Data.ReceiptType.Withdraw,
                    HeaderText = "Hlavička dokladu",
                    FooterText = "Pätička dokladu",
                    CashRegisterCode = "88812345678900001",
                    Amount = -10.00m
                };

                var registerWithdrawReceiptRequest = new DTOs.RegisterWithdrawReceiptRequestContextDTO()
                {
                    Request = new DTOs.RegisterWithdrawReceiptRequestDTO
                    {
                        Data = receipt
                    }
                };

                return registerWithdrawReceiptRequest;
            }
        }

        /// <summary>
        /// Template method: GetExamples builds the whole successful result and calls the abstract
        /// GetLocation once for the one part that varies, so subclasses override only that.
        /// </summary>
        internal abstract class RegisterLocationResultDTOExampleBase : IExamplesProvider<DTOs.RegisterLocationResultDTO>
        {
            /// <summary>
            /// Each subclass returns a Location built from a different kind of value: coordinates,
            /// a free-text place, or a postal address.
            /// </summary>
            protected abstract WellaLio.Core.Data.Location GetLocation();

            /// <summary>
            /// Builds a fresh result on every call, with IsSuccessful true, Error null and a
            /// Response present, so all location examples show success.
            /// </summary>
            public DTOs.RegisterLocationResultDTO GetExamples()
            {
                string cashRegisterCode = "88812345678900001";
                // Taken once here and used for the location data, while Request.Date and the
                // response processDate each call Now again, so the three times can differ
                // slightly.
                DateTimeOffset dateTimeOffset = DateTimeOffset.Now;
                string dic = "1234567890";
                WellaLio.Core.Data.Location location = GetLocation();
                
                // The DIC and cash-register code strings go through explicit conversions into
                // DistinguishedNameParts and ORPCode before the location request is built.
                WellaLio.LocationRegistrationRequestLocation data = new(dateTimeOffset, (WellaLio.DistinguishedNameParts)dic, (WellaLio.ORPCode)cashRegisterCode, location);

                // The request DTO wraps the built location data; Id is left at its default value,
                // ExternalId is null and SendingCount is 1.
                var registerLocationResult = new DTOs.RegisterLocationResultDTO
                {
                    Error = null,
                    IsSuccessful = true,
                    Request = new DTOs.RegisterLocationResultRequestDTO
                    {
                        Data = new DTOs.LocationRegistrationDataDTO(data),
                        Date = DateTimeOffset.Now,
                        ExternalId = null,
                        Id = default,
                        SendingCount = 1
                    },
                    Response = new DTOs.RegisterLocationResultResponseDTO(
                        new WellaLio.RegisterLocationResultResponse(
                            processDate: DateTimeOffset.Now))
                };

                return registerLocationResult;
            }

        }

        /// <summary>
        /// Supplies a location given as decimal latitude and longitude.
        /// </summary>
        internal sealed class RegisterGpsLocationResultDTOExample : RegisterLocationResultDTOExampleBase
        {
            protected override WellaLio.Core.Data.Location GetLocation()
                => new(new WellaLio.Core.Data.GeoCoordinates(48.142233m, 17.100189m));

        }

        internal sealed class RegisterOtherLocationResultDTOExample : RegisterLocationResultDTOExampleBase
        {
            /// <summary>
            /// A free-text description is converted explicitly to CashRegisterOtherLocation and
            /// wrapped in a Location.
            /// </summary>
            protected override WellaLio.Core.Data.Location GetLocation()
                => new((WellaLio.CashRegisterOtherLocation)"Taxi BL-123AA");
        }

        internal sealed class RegisterPhysicalAddressLocationResultDTOExample : RegisterLocationResultDTOExampleBase
        {
            /// <summary>
            /// Named arguments set each address part, so the order of values here does not need to
            /// match the constructor's parameter order.
            /// </summary>
            protected override WellaLio.Core.Data.Location GetLocation()
                => new(new WellaLio.PhysicalAddress(
                    streetName: "Hlavná",
                    municipality: "Bratislava",
                    buildingNumber: "1",
                    postalCode: "81101",
                    propertyRegistrationNumber: 123));

        }

    }
}
