/*
 * Describes an order endpoint, keyed by Name, with an address, type, active flag and its own
 * settings, validated by a shared static validator.
 */
using System;
using System.ComponentModel.DataAnnotations;

using CyroRex.mPOS.Core.Validators;
using CyroRex.Data.DomainModel;
using CyroRex.Data;
using CyroRex.Collections.Extensions;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class OrderEndpoint : VersionableModel<string>, IOrderEndpoint, IDeepCloneable<OrderEndpoint>
	{
		private static readonly OrderEndpointValidator validator = new OrderEndpointValidator();

		#region Private fields

		bool isActive;
		string name;
		string address;
		string type;

		OrderEndpointSettings settings;

		#endregion


		#region Constructors

		public OrderEndpoint() : base(validator) { }
		#endregion


		#region IOrderEndpoint Members

		public bool IsActive {
			get => isActive;
			set => SetValue(ref isActive, value);
		}

		[Key]
		public string Name {
			get => name;
			set => SetValue(ref name, value);
		}

		public string Address {
			get => address;
			set => SetValue(ref address, value);
		}

		public string Type {
			get => type;
			set => SetValue(ref type, value);
		}

		public OrderEndpointSettings Settings {
			get => settings;
			set => SetValue(ref settings, value);
		}

		/// <summary>
		/// The [Key] Name is the id, so renaming an endpoint changes its identity.
		/// </summary>
		public override string GetId()
		{
			return Name;
		}
		#endregion


		#region IDeepCloneable<OrderEndpoint> Members

		public OrderEndpoint DeepClone()
		{
			var settings = this.Settings?.DeepClone();

			// Copies through the public setters, so each assignment runs SetValue on the new
			// object; Settings is cloned first, and a null Settings stays null.
			return new OrderEndpoint {
				IsActive = this.IsActive,
				Name = this.Name,
				Type = this.Type,
				Address = this.Address,
				Settings = settings
			};
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
		#endregion


		/// <summary>
		/// Exposes the same settings object under the interface type for IOrderEndpoint callers.
		/// </summary>
		IOrderEndpointSettings IOrderEndpoint.Settings => settings;
	}
}
