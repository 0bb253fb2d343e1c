using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using WellaLioClient.DTOs;
using WellaLio;
using WellaLio.Core.Data;

namespace CollectionExtensions
{
    internal static class GarleLiaMappingExtensions
    {
        /// <summary>
        /// Two pairs of domain values collapse into one DTO code each (CashRegister and Paragon
        /// both give PD, Invoice and InvoiceParagon both give UF), so this mapping cannot be
        /// reversed.
        /// </summary>
        private static ReceiptTypeType ToDTO(this ReceiptType value) => value switch
        {
            ReceiptType.CashRegister or ReceiptType.Paragon => ReceiptTypeType.PD,
            ReceiptType.Invoice or ReceiptType.InvoiceParagon => ReceiptTypeType.UF,
            ReceiptType.Invalid => ReceiptTypeType.ND,
            ReceiptType.Withdraw => ReceiptTypeType.VY,
            ReceiptType.Deposit => ReceiptTypeType.VK,
            _ => throw new ArgumentOutOfRangeException(nameof(value))
        };

        /// <summary>
        /// One domain item type maps to exactly one DTO code; an item with any other type makes the
        /// whole receipt conversion throw.
        /// </summary>
        private static ItemTypeType ToDTO(this ReceiptItemType value) => value switch
        {
            ReceiptItemType.Positive => ItemTypeType.K,
            ReceiptItemType.ReturnedContainer => ItemTypeType.VO,
            ReceiptItemType.Returned => ItemTypeType.V,
            ReceiptItemType.Correction => ItemTypeType.O,
            ReceiptItemType.Discount => ItemTypeType.Z,
            ReceiptItemType.Advance => ItemTypeType.OZ,
            ReceiptItemType.Voucher => ItemTypeType.VP,
            _ => throw new ArgumentOutOfRangeException(nameof(value))
        };

        /// <summary>
        /// SWID is optional and becomes a null SwId when absent, while UUID is always sent in its
        /// string form; the Exception flag is copied only in the receipt header, not in the
        /// location header.
        /// </summary>
        private static RegisterReceiptRequestHeaderCType ToDTO(this ReceiptRegistrationRequestHeader request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            var swId = request.SWID?.ToString();
            var uuid = request.UUID.ToString();

            return new RegisterReceiptRequestHeaderCType()
            {
                RequestDate = request.RequestDate,
                SwId = swId,
                SendingCount = request.SendingCount,
                Uuid = uuid,
                Exception = request.Exception
            };
        }

        private static SellerIdTypeType ToDTO(this SellerIdType typeValue) => typeValue switch
        {
            SellerIdType.DIC => SellerIdTypeType.DIC,
            SellerIdType.ICDPH => SellerIdTypeType.IC_DPH,
            _ => throw new ArgumentOutOfRangeException(nameof(typeValue))
        };

        /// <summary>
        /// Only these six reasons have a DTO code; an item whose SpecialRegulation is null never
        /// reaches this switch because the caller uses a null-conditional call.
        /// </summary>
        private static SpecialRegulationType ToDTO(this TaxFreeReason value) => value switch
        {
            TaxFreeReason.VATReverseCharge => SpecialRegulationType.PDP,
            TaxFreeReason.VATExemptionGood => SpecialRegulationType.OOD,
            TaxFreeReason.TravelAgency => SpecialRegulationType.CK,
            TaxFreeReason.UsedGood => SpecialRegulationType.PT,
            TaxFreeReason.Artwork => SpecialRegulationType.UD,
            TaxFreeReason.CollectiblesAndAntiques => SpecialRegulationType.ZPS,
            _ => throw new ArgumentOutOfRangeException(nameof(value))
        };

        /// <summary>
        /// Optional parts become nullable enums first: when Seller or SpecialRegulation is absent,
        /// the DTO gets the enum's default value with its Specified flag false, so the value itself
        /// carries no meaning. A VAT rate whose ToDecimal gives null is sent as 0m.
        /// </summary>
        private static ItemCType ToDTO(this ReceiptItem item)
        {
            // Item type has no fallback, so an unmapped item type stops the conversion of every
            // item in the receipt.
            var type = ToDTO(item.Type);
            var sellerType = item.Seller?.Type.ToDTO();
            var specialRegulation = item.SpecialRegulation?.ToDTO();

            return new ItemCType()
            {
                Price = item.Price,
                Quantity = item.Quantity,
                Name = item.Name,
                ReferenceReceiptId = item.ReferenceReceiptId,
                VatRate = item.VatRate.ToDecimal() ?? 0m,
                ItemType = type,
                SellerId = item.Seller?.Id,
                SellerIdType = sellerType ?? default,
                SellerIdTypeSpecified = sellerType!.HasValue,
                SpecialRegulation = specialRegulation ?? default,
                SpecialRegulationSpecified = specialRegulation.HasValue,
                VoucherNumber = item.VoucherNumber?.ToString()
            };
        }

        private static ReceiptDataCType ToDTO(this ReceiptRegistrationRequestReceipt data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            //Item translation
            ItemCType[]? itemsToUse = data.Items?.Select(ToDTO).ToArray();

            //Receipt type 
            var receiptType = data.ReceiptType.ToDTO();

            var request = new ReceiptDataCType()
            {
                Amount = data.Amount,
                IssueDate = data.IssueDate,
                CreateDate = data.CreateDate,
                ReceiptNumber = data.ReceiptNumber,
                InvoiceNumber = data.InvoiceNumber,
                Dic = data.DIC,
                IcDph = data.ICDPH,
                Ico = data.ICO,
                CashRegisterCode = data.CashRegisterCode,
                Paragon = data.Paragon,
                ReceiptType = receiptType,
                Items = itemsToUse
            };

            // Each nullable amount is copied only when present, and its Specified flag is raised
            // with it; otherwise the DTO field keeps its default with the flag false.
            if (data.ParagonNumber.HasValue)
            {
                request.ParagonNumber = data.ParagonNumber.Value;
                request.ParagonNumberSpecified = true;
            }

            if (data.BasicVatAmount.HasValue)
            {
                request.BasicVatAmount = data.BasicVatAmount.Value;
                request.BasicVatAmountSpecified = true;
            }

            // The two reduced VAT amounts are merged into one DTO field, with a missing one
            // counted as zero: 5.00 and null give 5.00, 5.00 and 1.20 give 6.20, and both null
            // leave the field unspecified.
            if (data.ReducedVatAmount != null || data.SecondReducedVatAmount != null)
            {
                request.ReducedVatAmount = (data.ReducedVatAmount ?? 0) + (data.SecondReducedVatAmount ?? 0);
                request.ReducedVatAmountSpecified = true;
            }

            // Tax-free and non-taxable amounts are summed, but only when at least one is present
            // and at least one item has a Zero or None VAT rate; with null or empty Items, or only
            // VAT-bearing items, nothing is sent even if amounts are given.
            if ((data.TaxFreeAmount != null || data.NonTaxableAmount != null) && (data.Items?.Any(x => x.VatRate == VatRate.Zero || x.VatRate == VatRate.None) ?? false))
            {
                request.TaxFreeAmount = (data.TaxFreeAmount ?? 0) + (data.NonTaxableAmount ?? 0);
                request.TaxFreeAmountSpecified = true;
            }

            if (data.TaxBaseBasic.HasValue)
            {
                request.TaxBaseBasic = data.TaxBaseBasic.Value;
                request.TaxBaseBasicSpecified = true;
            }

            // Reduced and second-reduced tax bases are summed like the VAT amounts: 10m and 2.5m
            // give 12.5m, and if one is null only the other is sent.
            if (data.TaxBaseReduced != null || data.TaxBaseSecondReduced != null)
            {
                request.TaxBaseReduced = (data.TaxBaseReduced ?? 0m) + (data.TaxBaseSecondReduced ?? 0m);
                request.TaxBaseReducedSpecified = true;
            }

            return request;
        }

        /// <summary>
        /// The OKP value is wrapped as the only element of Text and labelled with fixed SHA1 digest
        /// and base16 encoding attributes; the OKP converts implicitly to string here.
        /// </summary>
        private static OKPCType ToDTO(this OKP data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            return new OKPCType() { digest = OKPDigestType.SHA1, encoding = OKPEncodingType.base16, Text = new string[] { data } };
        }

        /// <summary>
        /// PKP is wrapped the same way with fixed SHA256 and RSA2048 labels; it has no null check,
        /// since its only caller skips a null PKP.
        /// </summary>
        private static PKPCType ToDTO(this PKP data) => new PKPCType() { digest = PKPDigestType.SHA256, cipher = PKPCipherType.RSA2048, Text = new string[] { data } };


        /// <summary>
        /// Each code is optional on its own: a missing OKP or PKP leaves that member null, and a
        /// ValidationCodeCType is returned even when both are missing.
        /// </summary>
        private static ValidationCodeCType ToValidationCodeDTO(this ReceiptRegistrationRequestReceipt request)
        {
            //Validation PKP
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            OKPCType? OKP = request.OKP is null ? null : ToDTO(request.OKP);
            PKPCType? PKP = request.PKP is null ? null : ToDTO(request.PKP);

            //ValidationCode request 
            var validationCode = new ValidationCodeCType()
            {
                OKP = OKP,
                PKP = PKP,
            };

            return validationCode;
        }

        /// <summary>
        /// A null Header or Data gives a null member instead of an exception; the same Data object
        /// feeds both ReceiptData and ValidationCode, so the codes always come from the receipt
        /// being sent.
        /// </summary>
        public static WellaLioClient.DTOs.RegisterReceiptRequest ToRegisterReceiptRequestDto(this ReceiptRegistrationRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            var header = request.Header?.ToDTO();
            var data = request.Data?.ToDTO();
            var validationCode = request.Data?.ToValidationCodeDTO();

            var pkpRequest = new WellaLioClient.DTOs.RegisterReceiptRequest()
            {
                Header = header,
                ReceiptData = data,
                ValidationCode = validationCode
            };
            return pkpRequest;
        }

        /// <summary>
        /// Unwraps the response envelope; an envelope with no inner response gives null rather than
        /// an exception.
        /// </summary>
        public static ReceiptRegistrationResult? ToRegistrationResultFromEnvelope(this RegisterReceiptResponse1 response)
        {
            if (response == null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            RegisterReceiptResponse? registerReceiptResponse = response.RegisterReceiptResponse;
            if (registerReceiptResponse is null)
            {
                return null;
            }

            return ToReceiptRegistrationResult(registerReceiptResponse);
        }

        /// <summary>
        /// Header, receipt data and warning are each converted only when present, so the result can
        /// hold any mix of nulls.
        /// </summary>
        public static ReceiptRegistrationResult? ToReceiptRegistrationResult(this RegisterReceiptResponse response)
        {
            if (response == null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            var header = response.Header?.ToDomain();
            var data = response.ReceiptData?.ToDomain();
            var warning = response.Warning?.ToDomain();

            var regResult = new ReceiptRegistrationResult(header, warning, data);
            return regResult;
        }


        /// <summary>
        /// Guid.Parse throws when either identifier is missing or not a valid GUID string, so one
        /// bad header field fails the whole result conversion.
        /// </summary>
        private static RegistrationResultHeader ToDomain(this HeaderResponseCType header)
        {
            if (header == null)
            {
                throw new ArgumentNullException(nameof(header));
            }
            Guid uuid = Guid.Parse(header.Uuid);
            Guid requestUuid = Guid.Parse(header.RequestUuid);

            return new RegistrationResultHeader(header.ProcessDate, uuid, requestUuid);
        }

        private static ReceiptRegistrationResultReceiptData ToDomain(this ResponseReceiptDataCType receipt)
        {
            if (receipt == null)
            {
                throw new ArgumentNullException(nameof(receipt));
            }

            return new ReceiptRegistrationResultReceiptData(receipt.Id);
        }

        private static RegistrationResultWarning ToDomain(this WarningCType warning)
        {
            if (warning == null)
            {
                throw new ArgumentNullException(nameof(warning));
            }

            // Warning text lines are joined with the platform newline: lines "a" and "b" become
            // "a" + Environment.NewLine + "b".
            var warningText = string.Join(Environment.NewLine, warning.Text);
            return new RegistrationResultWarning(warning.Code, warningText);
        }

        #region Location Registration

        /// <summary>
        /// Mirrors the receipt request method, but a location request has only header and location
        /// data and no validation code.
        /// </summary>
        public static WellaLioClient.DTOs.RegisterLocationRequest ToRegisterLocationRequestDto(this LocationRegistrationRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            var header = request.Header?.ToDTO();
            var location = request.Data?.ToDTO();

            var pkpRequest = new WellaLioClient.DTOs.RegisterLocationRequest()
            {
                Header = header,
                LocationData = location
            };
            return pkpRequest;
        }

        private static RegisterLocationRequestHeaderCType ToDTO(this LocationRegistrationRequestHeader request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            var swId = request.SWID?.ToString();
            var uuid = request.UUID.ToString();

            return new RegisterLocationRequestHeaderCType()
            {
                RequestDate = request.RequestDate,
                SendingCount = request.SendingCount,
                SwId = swId,
                Uuid = uuid
            };
        }

        /// <summary>
        /// The nested Location is required: its ToDTO overload throws ArgumentNullException when it
        /// is null, even though this method accepted the outer object.
        /// </summary>
        private static CashRegisterLocationDataCType ToDTO(this LocationRegistrationRequestLocation location)
        {
            if (location == null)
            {
                throw new ArgumentNullException(nameof(location));
            }

            LocationDataCType locationData = ToDTO(location.Location);

            return new CashRegisterLocationDataCType()
            {
                CreateDate = location.CreateDate,
                Dic = location.DIC,
                CashRegisterCode = location.CashRegisterCode,
                Location = locationData
            };
        }

        /// <summary>
        /// Location.Type decides how Value is cast, so a Value whose runtime type does not match
        /// its Type throws InvalidCastException. GPS longitude goes to AxisX and latitude to AxisY;
        /// a missing property registration number is sent as 0 with its Specified flag false; Other
        /// is sent as its string form. Any other Type throws NotImplementedException. The result is
        /// stored in the untyped Item member.
        /// </summary>
        private static LocationDataCType ToDTO(this Location location)
        {
            if (location == null)
            {
                throw new ArgumentNullException(nameof(location));
            }

            object locationValue = location.Type switch
            {
                LocationType.GPS => new GpsCType()
                {
                    AxisX = ((WellaLio.Core.Data.GeoCoordinates) location.Value).Longitude,
                    AxisY = ((WellaLio.Core.Data.GeoCoordinates) location.Value).Latitude
                },
                LocationType.Address => new PhysicalAddressSRCType()
                {
                    StreetName = ((WellaLio.PhysicalAddress) location.Value).StreetName,
                    Municipality = ((WellaLio.PhysicalAddress) location.Value).Municipality,
                    BuildingNumber =
                        ((WellaLio.PhysicalAddress) location.Value).BuildingNumber,
                    PostalCode = ((WellaLio.PhysicalAddress) location.Value).PostalCode,
                    PropertyRegistrationNumber =
                        (ulong) (((WellaLio.PhysicalAddress) location.Value).PropertyRegistrationNumber ??
                                 default),
                    PropertyRegistrationNumberSpecified = ((WellaLio.PhysicalAddress) location.Value)
                        .PropertyRegistrationNumber.HasValue
                },
                LocationType.Other => (string) ((WellaLio.CashRegisterOtherLocation) location.Value),
                _ => throw new NotImplementedException()
            };

            return new LocationDataCType()
            {
                Item = locationValue
            };
        }

        public static LocationRegistrationResult? ToLocationRegistrationResultFromEnvelope(this RegisterLocationResponse1 response)
        {
            if (response == null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            RegisterLocationResponse? registerLocationResponse = response.RegisterLocationResponse;
            if (registerLocationResponse is null)
            {
                return null;
            }

            return ToLocationRegistrationResult(registerLocationResponse);
        }

        /// <summary>
        /// Unlike a receipt result, a location result carries only header and warning, because the
        /// response has no receipt identifier.
        /// </summary>
        public static LocationRegistrationResult? ToLocationRegistrationResult(this RegisterLocationResponse response)
        {
            if (response == null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            var header = response.Header?.ToDomain();
            var warning = response.Warning?.ToDomain();

            var regResult = new LocationRegistrationResult(header, warning);
            return regResult;
        }


        #endregion

    }
}
