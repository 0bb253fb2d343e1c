/*
 * Converts the context of a ticket close, meaning the fiscal device settings and the closing
 * employee, between the model and the transfer form.
 */
using System;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
	public sealed class TicketCloseContextDto
	{
		/// <summary>
		/// Gets or sets fiscal device unique name.
		/// </summary>
		[Obsolete("Use Fiscal.Name instead.")]
		public string FiscalName { get; set; }

		/// <summary>
		/// Fiscal device settings & options.
		/// </summary>
		public TicketCloseContextFiscalDto Fiscal { get; set; }

		/// <summary>
		/// Gets or sets person closing the ticket.
		/// </summary>
		public UserInfoDto Employee { get; set; }

		public TicketCloseContext ToModel()
		{
			var fiscalName = this.FiscalName;
			var employee = this.Employee?.ToModel();
			// A missing Fiscal part becomes an empty TicketCloseContextFiscal, so the model always
			// gets a fiscal object.
			var fiscal = this.Fiscal?.ToModel() ?? new TicketCloseContextFiscal();

			// The obsolete FiscalName is used only when the fiscal part has no name. For example,
			// FiscalName "A" with no Fiscal gives a fiscal named "A", while a Fiscal named "B"
			// keeps "B".
			if (fiscalName != null && fiscal?.Name == null)
			{
				fiscal ??= new TicketCloseContextFiscal();
				fiscal.Name = fiscalName;
			}

			return new TicketCloseContext(fiscal)
			{
				Employee = employee
			};
		}

		public static TicketCloseContextDto Create(TicketCloseContext context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

			// Create fills only Fiscal and Employee and leaves the obsolete FiscalName null.
			var fiscal = context.Fiscal.IfNotNull(TicketCloseContextFiscalDto.Create);
			var employee = context.Employee.IfNotNull(UserInfoDto.Create);

			return new TicketCloseContextDto
			{
				Fiscal = fiscal,
				Employee = employee
			};
		}
	}
}
