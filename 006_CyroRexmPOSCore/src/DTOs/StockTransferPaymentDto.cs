using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.mPOS.Core.DTOs
{
	/// <summary>
	/// Wire form of a payment recorded against a transfer document.
	/// </summary>
	public class StockTransferPaymentDto
	{
		/// <summary>
		/// Payment by <see cref="StockTransferPaymentType"/>.
		/// </summary>
		public StockTransferPaymentType PaymentType { get; set; }

		/// <summary>
		/// Amount of payment in document currency.
		/// </summary>
		public MoneyInfoDto Amount { get; set; }

		/// <summary>
		/// Payment timestamp.
		/// </summary>
		public DateTime? PaidAt { get; set; }

		/// <summary>
		/// Gets or sets note.
		/// </summary>
		public string Note { get; set; }

		/// <summary>
		/// Creation timestamp.
		/// </summary>
		public DateTime CreatedAt { get; set; }

		/// <summary>
		/// User that added the payment.
		/// </summary>
		public UserInfoDto CreatedBy { get; set; }

		/// <summary>
		/// A missing Amount becomes the default MoneyInfo rather than null.
		/// </summary>
		public StockTransferPayment ToModel()
		{
			var amount = this.Amount?.ToMoneyInfo() ?? default;
			var createdUser = this.CreatedBy?.ToModel();

			return new StockTransferPayment()
			{
				Amount = amount,
				CreatedAt = this.CreatedAt,
				CreatedBy = createdUser,
				PaidAt = this.PaidAt,
				PaymentType = this.PaymentType,
				Note = this.Note
			};
		}

		/// <summary>
		/// Throws on a null payment; CreatedBy is passed to UserInfoDto.Create directly, not
		/// through IfNotNull as elsewhere.
		/// </summary>
		public static StockTransferPaymentDto Create(StockTransferPayment payment)
		{
			if (payment == null)
				throw new ArgumentNullException(nameof(payment));

			return new StockTransferPaymentDto
			{
				PaymentType = payment.PaymentType,
				Amount = MoneyInfoDto.Create(payment.Amount),
				PaidAt = payment.PaidAt,
				CreatedAt = payment.CreatedAt,
				CreatedBy = UserInfoDto.Create(payment.CreatedBy),
				Note = payment.Note
			};
		}
	}
}
