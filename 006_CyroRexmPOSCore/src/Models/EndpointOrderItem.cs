/*
 * Holds the per-endpoint view of one order item: its id, product, quantity, comment and a settable
 * processing status.
 */
using System;
using System.Linq;

using CyroRex.Common.Extensions;
using CyroRex.Math;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class EndpointOrderItem
	{
		public EndpointOrderItem(uint id, OrderItemPlu plu, Quantity quantity, string comment)
		{
			Id = id;
			Plu = plu;
			Quantity = quantity;
			Comment = comment;
		}


		public uint Id { get; }
		public OrderItemPlu Plu { get; }
		public Quantity Quantity { get; }
		public string Comment { get; }


		public EndpointOrderProcessStatus Status { get; set; }

		/// <summary>
		/// Both Processed and ProcessSkipped count as done; a new item's Status is the enum's
		/// default value until it is set.
		/// </summary>
		public bool IsProcessed {
			get {
				var status = Status;
				return status == EndpointOrderProcessStatus.Processed ||
					   status == EndpointOrderProcessStatus.ProcessSkipped;
			}
		}

		public static EndpointOrderItem Create(OrderItem orderItem, string endpointName)
		{
			if(orderItem is null) {
				throw new ArgumentNullException(nameof(orderItem));
			}

			// The pattern fails when Id holds no uint value, so items without an id are rejected.
			if(!(orderItem.Id is uint itemId)) {
				throw new ArgumentException("Order item has no Id value.", nameof(orderItem));
			}

			// The endpoint name is only checked for membership here and not stored;
			// SingleOrDefault throws if two endpoints share the name.
			var orderItemEndpoint = orderItem.Endpoints.SingleOrDefault(e => e.Name == endpointName);
			if(orderItemEndpoint is null) {
				throw new ArgumentException("Order item does not contain endpoint with name '{0}'".FormatWith(endpointName), nameof(orderItem));
			}

			return new EndpointOrderItem(itemId, orderItem.Plu, orderItem.Quantity, orderItem.Comment);
		}
	}
}
