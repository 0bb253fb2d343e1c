/*
 * Describes a change to a stock transfer and checks in Authorize whether a user may make it. The
 * check picks a role by the kind of change, applies rules for closed transfers, closing and
 * creators, and rejects edits to read-only fields. The per-item delta is built on first use from
 * both versions' items.
 */
using System;
using CyroRex.Math;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Validation;
using CyroRex.Validation.Extensions;
using static CyroRex.Portos.Core.Resources.Messages;
using static CyroRex.Portos.Core.Resources.ValidationMessages;

namespace CyroRex.Portos.Core.Models.Deltas
{
	public class StockTransferDelta : Delta<StockTransfer>
	{
		private StockTransferItemsDelta itemsDelta;

		public StockTransferDelta(StockTransfer originalStockTransfer, StockTransfer stockTransfer)
			: base(stockTransfer, originalStockTransfer)
		{ }

		/// <summary>
		/// Built on first read and reused afterwards.
		/// </summary>
		public StockTransferItemsDelta ItemsDelta => this.itemsDelta
			?? (this.itemsDelta = this.GetItemsDelta());

		public bool IsCreatedByChanged =>
			this.IsUpdated && this.OriginalInstance.CreatedBy.UserName != this.Instance.CreatedBy.UserName;

		public bool IsCreatedAtChanged =>
			this.IsUpdated && this.OriginalInstance.CreatedAt.ToUniversalTime() != this.Instance.CreatedAt.ToUniversalTime();

		public bool IsCategoryChanged =>
			this.IsUpdated && this.OriginalInstance.Type != this.Instance.Type;

		public bool IsDocumentNumberChanged =>
			this.IsUpdated && this.OriginalInstance.DocumentNumber != this.Instance.DocumentNumber;

		/// <summary>
		/// For a new transfer the original is null, and for a deleted one the instance is null;
		/// StockTransferItemsDelta treats a null item list as empty.
		/// </summary>
		private StockTransferItemsDelta GetItemsDelta() =>
			new StockTransferItemsDelta(this.OriginalInstance?.Items, this.Instance?.Items);

		/// <summary>
		/// Runs checks in a fixed order and returns nothing; the first failed check throws.
		/// </summary>
		public void Authorize(PortosPrincipal user)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));

			user.RequireAuthentication();

			var originalStockTransfer = this.OriginalInstance;
			var stockTransfer = this.Instance;
			var userInfo = UserInfo.Create((IPortosIdentity)user.Identity);

			Roles requieredRole;

			// New transfers need the create role, deletions need the delete role, and updates need
			// the update role if the user created the original and the update-any role otherwise.
			if (this.IsNew)
				requieredRole = Roles.StockTransferCreate;
			else if (this.IsUpdated)
			{
				var isOwner = originalStockTransfer.CreatedBy.UserName == userInfo.UserName;

				requieredRole = isOwner
					? Roles.StockTransferUpdate
					: Roles.StockTransferUpdateAny;
			}
			else if (this.IsDeleted)
				requieredRole = Roles.StockTransferDelete;
			else
				throw new InvalidOperationException("Unknown stock transfer delta state.");

			user.RequireRole(requieredRole);

			// For an update or deletion of an already closed transfer, only the user who closed it
			// gets past this point.
			if (!this.IsNew)
			{
				var isAttemptingToReopenClosedStockTransfer = originalStockTransfer.IsClosed && originalStockTransfer.ClosedBy.UserName != userInfo.UserName;
				if (isAttemptingToReopenClosedStockTransfer)
					throw new InvalidOperationException(StockTransferClosed)
					{
						Data =
						{
							{nameof(originalStockTransfer) + ".ClosedBy.UserName", originalStockTransfer.ClosedBy.UserName},
							{nameof(userInfo) + ".UserName", userInfo.UserName},
						},
					};
			}

			// On deletion the instance is null, so the comparison yields false and no closing
			// checks run.
			var isClosing = stockTransfer?.IsClosed == true;
			// This also runs when an already closed transfer is saved again, so every save of a
			// closed transfer needs the close role and must name the current user as closer.
			if (isClosing)
			{
				var isAttemptingToCloseByOtherUser = stockTransfer.ClosedBy.UserName != userInfo.UserName;
				if (isAttemptingToCloseByOtherUser)
					throw new InvalidOperationException("Stock transfer cannot be marked as closed by another user.")
					{
						Data =
						{
							{"newStockTransfer.ClosedBy.UserName", stockTransfer.ClosedBy.UserName},
							{nameof(userInfo) + ".UserName", userInfo.UserName},
						},
					};

				user.RequireRole(Roles.StockTransferClose);
			}

			// A new transfer must name the current user as its creator.
			var isAttemptingToCreateByOtherUser = this.IsNew && stockTransfer.CreatedBy.UserName != userInfo.UserName;
			if (isAttemptingToCreateByOtherUser)
				throw new InvalidOperationException("Stock transfer cannot be marked as open by another user.")
				{
					Data =
						{
							{"newStockTransfer.CreatedBy.UserName", stockTransfer.CreatedBy.UserName},
							{nameof(userInfo) + ".UserName", userInfo.UserName},
						},
				};

			// Type, CreatedAt, CreatedBy and DocumentNumber are read-only on update; only the
			// first changed one is reported, and the validation exception carries the original
			// transfer.
			if (this.IsUpdated)
			{
				if (this.IsCategoryChanged)
					throw MemberValidationFailure.Create<StockTransfer>(st => st.Type, ReadOnlyProperty)
						.ToValidationException(this.OriginalInstance);

				if (this.IsCreatedAtChanged)
					throw new MemberValidationFailure(nameof(StockTransfer.CreatedAt), ReadOnlyProperty)
						.ToValidationException(this.OriginalInstance);

				if (this.IsCreatedByChanged)
					throw new MemberValidationFailure(nameof(StockTransfer.CreatedBy), ReadOnlyProperty)
						.ToValidationException(this.OriginalInstance);

				if (this.IsDocumentNumberChanged)
					throw new MemberValidationFailure(nameof(StockTransfer.DocumentNumber), ReadOnlyProperty)
						.ToValidationException(this.OriginalInstance);
			}
		}
	}
}
