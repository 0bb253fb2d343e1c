/*
 * Presents one order as seen by a single endpoint, taking a fixed snapshot of that endpoint's
 * processable items at construction, each wrapped as an EndpointOrderItem. Status changes are
 * written both to the snapshot item and to the underlying order, keyed by item id and this
 * endpoint's name.
 */
using System;
using System.Linq;
using CyroRex.Collections.Extensions;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Extensions;
using System.Collections.ObjectModel;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class EndpointOrderContext
	{
		private readonly Order order;

		public EndpointOrderContext(Order order, UserInfo user, string endpointName)
		{
			if(endpointName.IsNullOrEmpty()) {
				throw new ArgumentNullException(nameof(endpointName));
			}

			this.order = order ?? throw new ArgumentNullException(nameof(order));
			UserInfo = user ?? throw new ArgumentNullException(nameof(user));
			EndpointName = endpointName;
			Items = order.Items
				.GetProcessableItemsByEndpoint(endpointName)
				.Select(i => EndpointOrderItem.Create(i, endpointName))
				.ToReadOnlyCollection();
		}

		public string Id => order.Id;

		public int Number => order.Number;
		public string DeviceName => order.DeviceName;

		public OrderTicketInfo TicketInfo => order.Ticket;

		public UserInfo UserInfo { get; }

		public ReadOnlyCollection<EndpointOrderItem> Items { get; }

		public string EndpointName { get; private set; }

		/// <summary>
		/// On an empty item list this is true while IsProcessable is false.
		/// </summary>
		public bool IsProcessed => Items.All(i => i.IsProcessed);

		public bool IsProcessable => Items.Any(i => !i.IsProcessed);

		public void SetOrderItemStatus(uint itemId, EndpointOrderProcessStatus processStatus)
		{
			// Single throws when no item, or more than one, has this id.
			var item = Items.Single(i => i.Id == itemId);
			item.Status = processStatus;

			var status = processStatus.ToOrderStatus();
			order.SetOrderItemStatus(itemId, EndpointName, status);
		}

		public void SetAllOrderItemsStatus(EndpointOrderProcessStatus processStatus)
		{
			// Converted once, then applied to each item locally and on the order in the same pass.
			var status = processStatus.ToOrderStatus();
			foreach(var item in Items) {
				item.Status = processStatus;
				order.SetOrderItemStatus(item.Id, EndpointName, status);
			}
		}
	}
}
