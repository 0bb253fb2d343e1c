/*
 * Models a customer card whose Status moves through issue, validity, blocking and disposal states.
 * Mark methods set Status, StatusTime and StatusReason through one private step that refuses any
 * change once the card is Disposed. Edits made through TryActivate or Update go through OnChanged,
 * which sends a Valid card back to ReissueRequested and any other state to NotIssued. The
 * time-driven states NotYetValid, Valid and Expired are recomputed from ActivationTime and
 * ExpirationTime, and the time-aware checks write the result back, so querying a card can change
 * it. Equality and hashing cover the stored fields with ordinal string comparison and
 * UTC-converted activation times, and cloning goes to the derived class's DeepClone.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using CyroRex.Configuration;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
	public abstract class CustomerCard : IEquatable<CustomerCard>, IDeepCloneable<CustomerCard>, ICloneable
	{
		/// <summary>
		/// Requires processor and serialNumber to be non-empty, while externalId may be null but
		/// not blank. The card starts active with both Meta bags empty, and Status and
		/// ActivationTime at their type defaults.
		/// </summary>
		protected CustomerCard(string externalId, bool isVirtual, string serialNumber, string processor)
		{
			if (externalId is not null && string.IsNullOrWhiteSpace(externalId))
			{
				throw new ArgumentException($"Value can not be empty.", nameof(externalId));
			}

			ExternalId = externalId;
			IsActive = true;
			IsVirtual = isVirtual;

			if (string.IsNullOrEmpty(processor))
			{
				throw new ArgumentNullException($"Value can not be null or empty.", nameof(processor));
			}

			if (string.IsNullOrEmpty(serialNumber))
			{
				throw new ArgumentNullException($"Value can not be null or whitespace.", nameof(serialNumber));
			}

			Processor = processor;
			SerialNumber = serialNumber;
			Meta = new Meta();
			ProcessorMeta = new Meta();
		}

		/// <summary>
		/// Copies state from a creation request, including its status and times, and takes Meta as
		/// a clone when the request has one.
		/// </summary>
		protected CustomerCard(ICreateCustomerCard card)
		{
			if (card is null)
			{
				throw new ArgumentNullException(nameof(card));
			}

			ExternalId = card.ExternalId;
			IsActive = card.IsActive;
			IsVirtual = card.IsVirtual;
			SerialNumber = card.SerialNumber;
			Processor = card.Processor;
			Status = card.Status;
			StatusTime = card.StatusTime;
			StatusReason = card.StatusReason;
			ActivationTime = card.ActivationTime;
			ExpirationTime = card.ExpirationTime;
			Note = card.Note;
			Meta = card.Meta?.Clone();
		}

		/// <summary>
		/// Copy constructor for derived DeepClone implementations: scalar fields are copied and
		/// both Meta bags are cloned when not null.
		/// </summary>
		protected CustomerCard(CustomerCard card)
		{
			if (card is null)
			{
				throw new ArgumentNullException(nameof(card));
			}

			ExternalId = card.ExternalId;
			IsActive = card.IsActive;
			IsVirtual = card.IsVirtual;
			SerialNumber = card.SerialNumber;
			Processor = card.Processor;
			Status = card.Status;
			StatusTime = card.StatusTime;
			StatusReason = card.StatusReason;
			ActivationTime = card.ActivationTime;
			ExpirationTime = card.ExpirationTime;
			Note = card.Note;
			ProcessorMeta = card.ProcessorMeta?.Clone();
			Meta = card.Meta?.Clone();
		}

		public string ExternalId { get; private set; }
		public bool IsActive { get; set; }
		public bool IsVirtual { get; private set; }
		public string SerialNumber { get; private set; }
		public string Processor { get; private set; }
		public CustomerCardState Status { get; private set; }
		public DateTime? StatusTime { get; private set; }
		public string StatusReason { get; private set; }
		public DateTime ActivationTime { get; private set; }
		public DateTime? ExpirationTime { get; private set; }
		public string Note { get; set; }
		public Meta ProcessorMeta { get; set; }
		public Meta Meta { get; set; }

		protected abstract void GetHashCode([DisallowNull] HashCode hashCodeBuilder);

		/// <summary>
		/// Logs the card and then applies the same status reset as any other edit.
		/// </summary>
		internal void OnCustomerChanged(Customer customer)
		{
			Trace.TraceInformation(
				"Customer Card with Serial Number '{0}' and Status '{1}' received Customer changed event.",
				SerialNumber,
				Status.ToString()
				);

			OnChanged();
		}

		/// <summary>
		/// Disposed cards are left as they are. A Valid card moves to ReissueRequested and every
		/// other state, Blocked or Expired included, moves to NotIssued. Both calls pass no time,
		/// so StatusTime becomes null.
		/// </summary>
		protected void OnChanged()
		{
			if (IsDisposed())
			{
				return;
			}

			if (IsValid())
			{
				MarkReissueRequested();
			}
			else
			{
				MarkNotIssued();
			}
		}

		public bool IsActiveAndValid(DateTime now)
		{
			return
				IsActive &&
				IsValid(now);
		}

		/// <summary>
		/// True for every non-disposed state except Valid, so NotYetValid and Expired cards count
		/// as issuable. It reads the stored Status without recomputing it from the clock.
		/// </summary>
		internal bool Issuable()
		{
			return
				!IsDisposed() &&
				Status != CustomerCardState.Valid;
		}

		internal bool Disposable()
		{
			return
				IsDisposeRequested();
		}

		public bool IsNotIssued()
		{
			return Status == CustomerCardState.NotIssued;
		}

		public bool IsDisposeRequested()
		{
			return Status == CustomerCardState.DisposeRequested;
		}

		public bool IsDisposed()
		{
			return Status == CustomerCardState.Disposed;
		}

		public bool IsIssueFailed()
		{
			return Status == CustomerCardState.IssueFailed;
		}

		public bool IsIssueCanceled()
		{
			return Status == CustomerCardState.IssueCanceled;
		}

		public bool IsReissueRequested()
		{
			return Status == CustomerCardState.ReissueRequested;
		}

		public bool IsBlocked()
		{
			return Status == CustomerCardState.Blocked;
		}

		public bool IsValid()
		{
			return Status == CustomerCardState.Valid;
		}

		/// <summary>
		/// Returns false unless Status is Valid. Otherwise it recomputes the state for now and
		/// persists it, so a card whose window has passed is switched to Expired here and the
		/// method returns false. Example: with ActivationTime 10:00, ExpirationTime 12:00 and now
		/// 12:00 UTC, the card becomes Expired because the end is exclusive.
		/// </summary>
		public bool IsValid(DateTime now)
		{
			if (!IsValid())
			{
				return false;
			}

			return
				!RestoreStatus(now, out var newStatus) ||
				IsValid();
		}

		public bool IsNotYetValid()
		{
			return Status == CustomerCardState.NotYetValid;
		}

		/// <summary>
		/// Follows the pattern of IsValid(now): only a NotYetValid card can return true. Once now
		/// reaches ActivationTime, Status is moved on to Valid or Expired and the result is false.
		/// </summary>
		public bool IsNotYetValid(DateTime now)
		{
			if (!IsNotYetValid())
			{
				return false;
			}

			return
				!RestoreStatus(now, out var newStatus) ||
				IsNotYetValid();
		}

		public bool IsExpired()
		{
			return Status == CustomerCardState.Expired;
		}

		public bool IsExpired(DateTime now)
		{
			if (!IsExpired())
			{
				return false;
			}

			return
				!RestoreStatus(now, out var newStatus) ||
				IsExpired();
		}

		/// <summary>
		/// Persists any time-driven change and returns the resulting Status. The Status stays
		/// unchanged for any state other than NotYetValid, Valid and Expired.
		/// </summary>
		public CustomerCardState RestoreStatus(DateTime now)
		{
			GetCurrentStatus(now, out var _);

			return Status;
		}

		private bool RestoreStatus(DateTime now, out CustomerCardState newStatus)
		{
			newStatus = GetCurrentStatus(now, out var hasChanged, true);

			return hasChanged;
		}

		/// <summary>
		/// Derives the state from the UTC window [ActivationTime, ExpirationTime): before the start
		/// gives NotYetValid, at or after a set end gives Expired, and anything else gives Valid. A
		/// null ExpirationTime means the window has no end. Other states pass through untouched
		/// with changed false.
		/// </summary>
		private CustomerCardState GetCurrentStatus(DateTime now, out bool changed, bool persist = true)
		{
			var status = Status;
			var newStatus = status;

			changed = false;

			if (status == CustomerCardState.NotYetValid || status == CustomerCardState.Valid || status == CustomerCardState.Expired)
			{
				var utcNow = now.ToUniversalTime();
				var startsAt = ActivationTime.ToUniversalTime();
				var endsAt = ExpirationTime?.ToUniversalTime() ?? null;

				if (utcNow < startsAt)
				{
					newStatus = CustomerCardState.NotYetValid;
				}
				else if (endsAt is not null && utcNow >= endsAt)
				{
					newStatus = CustomerCardState.Expired;
				}
				else
				{
					newStatus = CustomerCardState.Valid;
				}

				changed = newStatus != status;

				// On a change, the new state is stored with the UTC instant as StatusTime and the
				// reason cleared. With persist false, only the computed state is returned.
				if (changed && persist)
				{
					Status = newStatus;
					StatusTime = utcNow;
					StatusReason = default;
				}
			}

			return newStatus;
		}

		public bool TryActivate(DateTime activationTime)
		{
			return TryActivate(activationTime, ExpirationTime);
		}

		/// <summary>
		/// Throws on a disposed card. A start later than the end is rejected without changing
		/// anything, though equal values are allowed. On success the window is stored as given, not
		/// converted to UTC, and OnChanged resets the status, so a Valid card becomes
		/// ReissueRequested.
		/// </summary>
		public bool TryActivate(DateTime activationTime, DateTime? expirationTime)
		{
			EnsureNotDisposed();

			if (expirationTime.HasValue && activationTime > expirationTime.Value)
			{
				return false;
			}

			ActivationTime = activationTime;
			ExpirationTime = expirationTime;

			OnChanged();

			return true;
		}

		public virtual void MarkNotIssued(DateTime? time = null)
		{
			ChangeStatus(CustomerCardState.NotIssued, time, string.Empty);
		}

		public virtual void MarkIssueFailed(DateTime time, string reason)
		{
			ChangeStatus(CustomerCardState.IssueFailed, time, reason);
		}

		public virtual void MarkIssueCanceled(DateTime time, string reason = null)
		{
			ChangeStatus(CustomerCardState.IssueCanceled, time, reason);
		}

		protected virtual void MarkValid(DateTime time)
		{
			ChangeStatus(CustomerCardState.Valid, time);
		}

		public virtual void MarkReissueRequested(DateTime? time = null, string reason = null)
		{
			ChangeStatus(CustomerCardState.ReissueRequested, time, reason);
		}

		public virtual void MarkIssueSkipped(DateTime time, string reason = null)
		{
			ChangeStatus(CustomerCardState.IssueSkipped, time, reason);
		}

		/// <summary>
		/// Sets Valid and then reconciles it with the window at time, so the result is NotYetValid
		/// or Expired when time lies outside it. In that case StatusTime becomes the UTC form of
		/// time and the reason is cleared.
		/// </summary>
		public virtual CustomerCardState MarkIssued(DateTime time)
		{
			ChangeStatus(CustomerCardState.Valid, time);

			return RestoreStatus(time);
		}

		public virtual void MarkBlocked(DateTime time, string reason = null)
		{
			ChangeStatus(CustomerCardState.Blocked, time, reason);
		}

		public virtual void MarkDisposeRequested(DateTime time, string reason = null)
		{
			ChangeStatus(CustomerCardState.DisposeRequested, time, reason);
		}

		public virtual void MarkDisposed(DateTime? time = null)
		{
			ChangeStatus(CustomerCardState.Disposed, time);
		}

		/// <summary>
		/// Every Mark method goes through here, so once Status is Disposed every further
		/// transition, MarkDisposed included, throws InvalidOperationException.
		/// </summary>
		private void ChangeStatus(CustomerCardState state, DateTime? time, string reason = null)
		{
			EnsureNotDisposed();

			Status = state;
			StatusTime = time;
			StatusReason = reason;
		}

		/// <summary>
		/// A disposed card throws before the null check. ExternalId and SerialNumber may be
		/// supplied only with their current values; a different value makes the whole update throw
		/// before any field is touched. Set fields are then applied with times converted to UTC.
		/// Meta is merged into an existing bag, or adopted when none exists, and OnChanged resets
		/// the status.
		/// </summary>
		public virtual void Update(UpdateCustomerCard update)
		{
			EnsureNotDisposed();

			if (update is null)
			{
				throw new ArgumentNullException(nameof(update));
			}

			var applicable =
				(!update.ExternalId.IsSet || ExternalId == update.ExternalId.Value) &&
				(!update.SerialNumber.IsSet || SerialNumber == update.SerialNumber.Value);

			if (!applicable)
			{
				throw new InvalidOperationException($"Update is not applicable for given customer card.");
			}

			update.ExternalId
				.IfIsSet(i => ExternalId = i);

			update.SerialNumber
				.IfIsSet(i => SerialNumber = i);

			update.IsActive
				.IfIsSet(i => IsActive = i);

			update.SerialNumber
				.IfIsSet(i => SerialNumber = i);

			update.ActivationTime
				.IfIsSet(i => ActivationTime = i.ToUniversalTime());

			update.ExpirationTime
				.IfIsSet(i => ExpirationTime = i?.ToUniversalTime());

			update.Note
				.IfIsSet(i => Note = i);

			update.Meta
				.IfIsSet(i =>
				{
					if (Meta is not null)
					{
						Meta?.MergeWith(i);
					}
					else
					{
						Meta = i;
					}
				});

			OnChanged();
		}

		protected void EnsureNotDisposed()
		{
			if (IsDisposed())
			{
				throw new InvalidOperationException($"Customer card is disposed.");
			}
		}

		/// <summary>
		/// Mirrors the fields and comparers used by Equals(CustomerCard), converting the activation
		/// window to UTC, and then hands the builder to the derived overload.
		/// </summary>
		public sealed override int GetHashCode()
		{
			var builder = new HashCode();

			builder.Add((ExternalId, Comparers.ExternalId));
			builder.Add(IsActive);
			builder.Add(IsVirtual);
			builder.Add(SerialNumber, Comparers.SerialNumber);
			builder.Add(Processor, StringComparer.Ordinal);
			builder.Add(Status);
			builder.Add(StatusTime);
			builder.Add(StatusReason, StringComparer.Ordinal);
			builder.Add(ActivationTime.ToUniversalTime());
			builder.Add(ExpirationTime?.ToUniversalTime());
			builder.Add(Note, StringComparer.Ordinal);
			builder.Add(ProcessorMeta);
			builder.Add(Meta);
			GetHashCode(builder);

			return builder.ToHashCode();
		}

		public sealed override bool Equals(object obj)
		{
			return obj is CustomerCard card && Equals(card);
		}

		/// <summary>
		/// Virtual so derived cards can compare their own fields. Activation and expiration times
		/// are compared after UTC conversion, so one instant stored as local time and as UTC
		/// compares equal. StatusTime is compared as stored.
		/// </summary>
		public virtual bool Equals(CustomerCard card)
		{
			return
				card is not null &&
				Comparers.ExternalId.Equals(ExternalId, card.ExternalId) &&
				IsActive == card.IsActive &&
				IsVirtual == card.IsVirtual &&
				Comparers.SerialNumber.Equals(SerialNumber, card.SerialNumber) &&
				StringComparer.Ordinal.Equals(Processor, card.Processor) &&
				Status == card.Status &&
				StatusTime == card.StatusTime &&
				StringComparer.Ordinal.Equals(StatusReason, card.StatusReason) &&
				ActivationTime.ToUniversalTime() == card.ActivationTime.ToUniversalTime() &&
				ExpirationTime?.ToUniversalTime() == card.ExpirationTime?.ToUniversalTime() &&
				StringComparer.Ordinal.Equals(Note, card.Note) &&
				Equals(ProcessorMeta, card.ProcessorMeta) &&
				Equals(Meta, card.Meta);
		}

		/// <summary>
		/// Each clone entry point returns the derived class's DeepClone.
		/// </summary>
		object ICloneable.Clone()
		{
			return DeepClone();
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		CustomerCard IDeepCloneable<CustomerCard>.DeepClone()
		{
			return DeepClone();
		}

		public abstract CustomerCard DeepClone();

		/// <summary>
		/// Shared ordinal, case-sensitive comparers for the identifying strings, used by both
		/// Equals and GetHashCode so the two agree.
		/// </summary>
		public static class Comparers
		{
			public static readonly StringComparer ExternalId = StringComparer.Ordinal;

			public static readonly StringComparer SerialNumber = StringComparer.Ordinal;
		}
	}
}
