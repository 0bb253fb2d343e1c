/*
 * Carries a receipt payment's name and amount as JSON. It is built empty for deserialization or
 * copied from a ReceiptPayment, and converted back by ToModel. Every instance hands
 * ReceiptPaymentDTOValidator.Instance to its base for validation.
 */
using JsonSubTypes;
using Newtonsoft.Json;
using WellaLio.Core;
using WellaLio.Core.Data;
using WellaLio.Validation;
using WellaLio.API.Validators;
using System;

namespace WellaLio.API.DTOs
{
  /// <summary>
  /// Payment DTO.
  /// </summary>
  [JsonObject(MemberSerialization.OptIn)]
  public sealed class ReceiptPaymentDTO : ValidatableObject
  {
    #region Ctor

    public ReceiptPaymentDTO()
      : base(ReceiptPaymentDTOValidator.Instance)
    {
    }

    /// <summary>
    /// Chains to the parameterless constructor so the validator is attached before the fields are
    /// copied.
    /// </summary>
    public ReceiptPaymentDTO(ReceiptPayment payment)
      : this()
    {
      if (payment == null)
        throw new ArgumentNullException(nameof(payment));

      Name = (string)payment.Name;
      Amount = (decimal)payment.Amount;
    }

    #endregion

    #region Props

    [JsonProperty(Required = Required.Always)]
    public string Name { get; set; }

    [JsonProperty(Required = Required.Always)]
    public decimal Amount { get; set; }

    #endregion

    #region Public methods

    public ReceiptPayment ToModel()
    {
      // Validation runs before the casts, so the value objects are built only from checked input.
      this.EnsureValidity();
      return new ReceiptPayment(
        (ReceiptPaymentName)this.Name,
        (Amount)this.Amount);
    }

    #endregion
  }
}
