/*
 * Converts core receipt and cash-register location registration requests into the client library's
 * DTOs, and converts DTO responses back into core result types. Request mapping works top-down:
 * the receipt request is split into header, receipt data and validation code, the location request
 * into header and location data, and each part is handed to smaller mappers for enums, items,
 * codes and locations. Optional numbers are copied only when present and paired with a matching
 * Specified flag, so unset values stay marked as absent. Response mapping unwraps the outer
 * response object and returns null when it holds no inner response.
 */
using System;
using System.Linq;
using WellaLio.Core;
using WellaLio.Core.Data;
using WellaLioClient;
using WellaLio;
using Cache = WellaLioClient.DTOs;

namespace Mapping
{
    internal static class RegistrationMapper
    {
        /// <summary>
        /// Maps the four customer id kinds one to one; any other value, such as an undefined
        /// integer cast to the enum, throws ArgumentOutOfRangeException.
        /// </summary>
        internal static Cache.CustomerIdTypeType MapCustomerIdType(this CustomerIdType customerIdType)
        {
            switch (customerIdType)
            {
                case CustomerIdType.Residence:
                    return Cache.CustomerIdTypeType.Residence;
                case CustomerIdType.OrganizationBusinessId:
                    return Cache.CustomerIdTypeType.OrganizationBusinessId;
                case CustomerIdType.IndividualBusinessId:
                    return Cache.CustomerIdTypeType.IndividualBusinessId;
                case CustomerIdType.Foreign:
                    return Cache.CustomerIdTypeType.Foreign;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Duplicate receipt types fold onto their base type: DuplicateIssued maps to Issued and
        /// DuplicateProforma to Proforma, so the DTO carries no duplicate marker. Unlisted values
        /// throw NotImplementedException.
        /// </summary>
        internal static Cache.ReceiptTypeType MapReceiptType(this ReceiptType receiptType)
        {
            switch (receiptType)
            {
                case ReceiptType.Issued:
                case ReceiptType.DuplicateIssued:
                    return Cache.ReceiptTypeType.Issued;

                case ReceiptType.Proforma:
                case ReceiptType.DuplicateProforma:
                    return Cache.ReceiptTypeType.Proforma;

                case ReceiptType.Complimentary:
                    return Cache.ReceiptTypeType.Complimentary;

                case ReceiptType.InvoiceAttachment:
                    return Cache.ReceiptTypeType.InvoiceAttachment;

                case ReceiptType.PlaceholderInvoiceAttachment:
                    return Cache.ReceiptTypeType.PlaceholderInvoiceAttachment;

                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Maps seven item types one to one; any other value throws ArgumentOutOfRangeException,
        /// which stops the whole receipt mapping through MapItem.
        /// </summary>
        internal static Cache.ItemTypeType MapItemType(this ReceiptItemType itemType)
        {
            switch (itemType)
            {
                case ReceiptItemType.RefundOrComplaint:
                    return Cache.ItemTypeType.RefundOrComplaint;

                case ReceiptItemType.DepositPackaging:
                    return Cache.ItemTypeType.DepositPackaging;

                case ReceiptItemType.DaysPriceCalculation:
                    return Cache.ItemTypeType.DaysPriceCalculation;

                case ReceiptItemType.OtherExpenses:
                    return Cache.ItemTypeType.OtherExpenses;

                case ReceiptItemType.Work:
                    return Cache.ItemTypeType.Work;

                case ReceiptItemType.ObvezovanieInfo:
                    return Cache.ItemTypeType.ObvezovanieInfo;

                case ReceiptItemType.ObvezovanieTentoKs:
                    return Cache.ItemTypeType.ObvezovanieTentoKs;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// SWID is optional and gives a null SwId when absent, while UUID is always written in its
        /// string form. MapRegisterReceiptRequest skips this call when the header is missing.
        /// </summary>
        internal static Cache.RegisterReceiptRequestHeaderCType MapRequestHeader(this ReceiptRegistrationRequestHeader value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            var swid = value.SWID?.ToString();
            var uuid = value.UUID.ToString();

            var requestHeaderCType = new Cache.RegisterReceiptRequestHeaderCType
            {
                RequestDate = value.RequestDate,
                SwId = swid,
                SendingCount = value.SendingCount,
                Uuid = uuid,
                Exception = value.Exception
            };

            return requestHeaderCType;
        }

        /// <summary>
        /// Copies the item's fields as they are and maps only its type.
        /// </summary>
        internal static Cache.ItemCType MapItem(this ReceiptItem receiptItem)
        {
            var itemType = receiptItem.Type.MapItemType();
            var item = new Cache.ItemCType
            {
                Price = receiptItem.Price,
                Quantity = receiptItem.Quantity,
                Name = receiptItem.Name,
                ReferenceReceiptId = receiptItem.ReferenceReceiptId,
                VatRate = receiptItem.VatRate,
                ItemType = itemType
            };

            return item;
        }

        internal static Cache.ReceiptDataCType MapReceiptData(this ReceiptRegistrationRequestReceipt value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            // A missing Items collection leaves Items null in the DTO rather than an empty array.
            var items = value.Items?.Select(x => x.MapItem()).ToArray();
            var receiptType = value.ReceiptType.MapReceiptType();

            var receipt = new Cache.ReceiptDataCType
            {
                Amount = value.Amount,
                IssueDate = value.IssueDate,
                CreateDate = value.CreateDate,
                ReceiptNumber = value.ReceiptNumber,
                InvoiceNumber = value.InvoiceNumber,
                Dic = value.DIC,
                IcDph = value.ICDPH,
                Ico = value.ICO,
                CashRegisterCode = value.CashRegisterCode,
                Paragon = value.Paragon,
                ReceiptType = receiptType,
                Items = items,
            };

            // Customer id and its type are written together, and CustomerIdTypeSpecified marks the
            // enum as present, since an enum field alone cannot show that it is unset.
            if (value.Customer != null)
            {
                var customerIdType = value.Customer.Type.MapCustomerIdType();

                receipt.CustomerId = value.Customer.Id;
                receipt.CustomerIdType = customerIdType;
                receipt.CustomerIdTypeSpecified = true;
            }

            // Each optional number from here on follows the same rule: when the source has a
            // value, copy it and set the matching Specified flag; otherwise the flag stays false
            // and the field counts as absent.
            if (value.ParagonNumber.HasValue)
            {
                receipt.ParagonNumber = value.ParagonNumber.Value;
                receipt.ParagonNumberSpecified = true;
            }

            if (value.BasicVatAmount.HasValue)
            {
                receipt.BasicVatAmount = value.BasicVatAmount.Value;
                receipt.BasicVatAmountSpecified = true;
            }

            if (value.ReducedVatAmount.HasValue)
            {
                receipt.ReducedVatAmount = value.ReducedVatAmount.Value;
                receipt.ReducedVatAmountSpecified = true;
            }

            // The tax-free amount is sent only when at least one item has VatRate.Free; for
            // example, a TaxFreeAmount of 5 on a receipt whose items are all at the basic rate is
            // dropped.
            if (value.TaxFreeAmount.HasValue)
            {
                var hasAnyFreeItems = value.Items.Any(x => x.VatRate == VatRate.Free);
                if (hasAnyFreeItems)
                {
                    receipt.TaxFreeAmount = value.TaxFreeAmount.Value;
                    receipt.TaxFreeAmountSpecified = true;
                }
            }

            if (value.TaxBaseBasic.HasValue)
            {
                receipt.TaxBaseBasic = value.TaxBaseBasic.Value;
                receipt.TaxBaseBasicSpecified = true;
            }

            if (value.TaxBaseReduced.HasValue)
            {
                receipt.TaxBaseReduced = value.TaxBaseReduced.Value;
                receipt.TaxBaseReducedSpecified = true;
            }

            return receipt;
        }

        /// <summary>
        /// Wraps the OKP text in a DTO that is always labelled with a SHA1 digest and UTF8
        /// encoding; the text comes from OKP's conversion to string.
        /// </summary>
        internal static Cache.OKPCType MapOkp(this OKP okp)
        {
            if (okp == null) throw new ArgumentNullException(nameof(okp));

            var value = new Cache.OKPCType
            {
                digest = Cache.OKPDigestType.SHA1,
                encoding = Cache.OKPEncodingType.UTF8,
                Text = new[] { (string)okp },
            };
            return value;
        }

        /// <summary>
        /// Wraps the PKP text in a DTO that is always labelled with a SHA256 digest and an RSA2048
        /// cipher; MapValidationCode calls this only through a null-conditional.
        /// </summary>
        internal static Cache.PKPCType MapPkp(this PKP pkp)
        {
            var value = new Cache.PKPCType
            {
                digest = Cache.PKPDigestType.SHA256,
                cipher = Cache.PKPCipherType.RSA2048,
                Text = new[] { (string)pkp },
            };
            return value;
        }

        /// <summary>
        /// Either code may be missing, and the DTO then holds a null OKP or PKP while the
        /// validation code object itself is still created.
        /// </summary>
        internal static Cache.ValidationCodeCType MapValidationCode(this ReceiptRegistrationRequestReceipt value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            var okp = value.OKP?.MapOkp();
            var pkp = value.PKP?.MapPkp();

            var validationCode = new Cache.ValidationCodeCType
            {
                OKP = okp,
                PKP = pkp,
            };
            return validationCode;
        }

        /// <summary>
        /// A missing header leaves Header null, and a missing Data leaves both ReceiptData and
        /// ValidationCode null, because both are drawn from Data.
        /// </summary>
        public static Cache.RegisterReceiptRequest MapRegisterReceiptRequest(this ReceiptRegistrationRequest value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            var header = value.Header?.MapRequestHeader();
            var receipt = value.Data?.MapReceiptData();
            var validationCode = value.Data?.MapValidationCode();

            var request = new Cache.RegisterReceiptRequest
            {
                Header = header,
                ReceiptData = receipt,
                ValidationCode = validationCode,
            };

            return request;
        }

        /// <summary>
        /// Returns null when the outer response holds no inner RegisterReceiptResponse; only a null
        /// wrapper throws.
        /// </summary>
        public static ReceiptRegistrationResult? MapReceiptResponseWrapper(this Cache.RegisterReceiptResponse1 value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            var response = value.RegisterReceiptResponse;
            if (response == null) return null;

            return response.MapReceiptResponse();
        }

        /// <summary>
        /// Each response part is optional and is passed to the result as null when absent.
        /// </summary>
        public static ReceiptRegistrationResult MapReceiptResponse(this Cache.RegisterReceiptResponse value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            var header = value.Header?.ToClientType();
            var receiptData = value.ReceiptData?.ToClientType();
            var warning = value.Warning?.ToClientType();
            var result = new ReceiptRegistrationResult(header, warning, receiptData);
            return result;
        }

        private static RegistrationResultHeader ToClientType(this Cache.HeaderResponseCType value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            // Both ids arrive as strings and must parse as GUIDs; Guid.Parse throws otherwise, so
            // one bad id fails the whole response mapping.
            var uuid = Guid.Parse(value.Uuid);
            var responseToUuid = Guid.Parse(value.RequestUuid);
            var item = new RegistrationResultHeader(value.ProcessDate, uuid, responseToUuid);
            return item;
        }

        private static ReceiptRegistrationResultReceiptData ToClientType(this Cache.ResponseReceiptDataCType value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            var resultData = new ReceiptRegistrationResultReceiptData((GarleLiaReceiptId)value.Id);
            return resultData;
        }

        private static RegistrationResultWarning ToClientType(this Cache.WarningCType value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            // Warning lines are joined with the platform newline, so the texts "a" and "b" become
            // "a", a newline, then "b"; a single line stays unchanged.
            var joinedText = String.Join(Environment.NewLine, value.Text);
            var warning = new RegistrationResultWarning(value.Code, joinedText);
            return warning;
        }

        /// <summary>
        /// A location request carries only a header and location data; either may be missing and is
        /// then null in the DTO.
        /// </summary>
        public static Cache.RegisterLocationRequest MapRegisterLocationRequest(this LocationRegistrationRequest value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            var header = value.Header?.ToClientType();
            var requestData = value.Data?.ToClientType();

            var request = new Cache.RegisterLocationRequest
            {
                Header = header,
                LocationData = requestData,
            };

            return request;
        }

        /// <summary>
        /// Follows the receipt header mapping, but the location header has no Exception field.
        /// </summary>
        private static Cache.RegisterLocationRequestHeaderCType ToClientType(this LocationRegistrationRequestHeader value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            var swid = value.SWID?.ToString();
            var uuid = value.UUID.ToString();

            var locationRegistrationRequestHeaderCType = new Cache.RegisterLocationRequestHeaderCType()
            {
                RequestDate = value.RequestDate,
                SendingCount = value.SendingCount,
                SwId = swid,
                Uuid = uuid,
            };
            return locationRegistrationRequestHeaderCType;
        }

        private static Cache.CashRegisterLocationDataCType ToClientType(this LocationRegistrationRequestLocation value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            // Location is mapped without a null-conditional, so a null Location throws
            // ArgumentNullException from the location mapper.
            var location = value.Location.ToClientType();

            var item = new Cache.CashRegisterLocationDataCType
            {
                CreateDate = value.CreateDate,
                Dic = value.DIC,
                CashRegisterCode = value.CashRegisterCode,
                Location = location,
            };
            return item;
        }

        private static Cache.LocationDataCType ToClientType(this Location value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            // Item is typed as object because the DTO takes one of three shapes: GPS coordinates,
            // a physical address or a plain string.
            object item;
            switch (value.Type)
            {
                case LocationType.GeoCoordinates:
                    // The cast relies on Value matching Type; a mismatch throws
                    // InvalidCastException.
                    var gps = (GeoCoordinates)value.Value;
                    // Longitude goes to AxisX and latitude to AxisY.
                    item = new Cache.GpsCType
                    {
                        AxisX = gps.Longitude,
                        AxisY = gps.Latitude,
                    };
                    break;

                case LocationType.PhysicalAddress:
                    var address = (PhysicalAddress)value.Value;
                    var physicalAddress = new Cache.PhysicalAddressSRCType
                    {
                        StreetName = address.StreetName,
                        Municipality = address.Municipality,
                        BuildingNumber = address.BuildingNumber,
                        PostalCode = address.PostalCode,
                    };

                    // The registration number is cast to ulong, and its Specified flag is set
                    // explicitly in both branches, so the number counts as present only when the
                    // source has one.
                    if (address.PropertyRegistrationNumber.HasValue)
                    {
                        physicalAddress.PropertyRegistrationNumber = (ulong)address.PropertyRegistrationNumber.Value;
                        physicalAddress.PropertyRegistrationNumberSpecified = true;
                    }
                    else
                    {
                        physicalAddress.PropertyRegistrationNumberSpecified = false;
                    }

                    item = physicalAddress;
                    break;

                case LocationType.CashRegisterOtherLocation:
                    // The other-location value is turned into plain text by casting it to
                    // CashRegisterOtherLocation and then to string.
                    item = (string)(CashRegisterOtherLocation)value.Value;
                    break;

                default:
                    // Any other location type stops the mapping with InvalidOperationException.
                    throw new InvalidOperationException("URA");
            }

            var locationDataCType = new Cache.LocationDataCType
            {
                Item = item,
            };
            return locationDataCType;
        }

        /// <summary>
        /// Returns null when the outer response holds no inner RegisterLocationResponse.
        /// </summary>
        public static LocationRegistrationResult? MapLocationResponseWrapper(this Cache.RegisterLocationResponse1 value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            var response = value.RegisterLocationResponse;
            if (response == null) return null;

            return response.MapLocationResponse();
        }

        /// <summary>
        /// Location results carry only a header and a warning, with no receipt data.
        /// </summary>
        public static LocationRegistrationResult MapLocationResponse(this Cache.RegisterLocationResponse value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            var header = value.Header?.ToClientType();
            var warning = value.Warning?.ToClientType();
            var result = new LocationRegistrationResult(header, warning);
            return result;
        }
    }
}
