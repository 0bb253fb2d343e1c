using System;
using System.Collections.Generic;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
	/// <summary>
	/// Wire form of fiscal device settings: device name, ticket preferences and free-form options.
	/// </summary>
	public class TicketCloseContextFiscalDto
	{
		/// <summary>
		/// Gets or sets fiscal device unique name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets ticket printing preferences.
		/// </summary>
		public TicketCloseContextFiscalTicketDto Ticket { get; set; }

		/// <summary>
		/// Gets or sets custom fiscal device settings and options.
		/// </summary>
		public Dictionary<string, string> Options { get; set; }

		public TicketCloseContextFiscal ToModel()
		{
			var ticket = this.Ticket?.ToModel();
			// Null options become an empty Settings, so the model always has settings.
			var descriptors = this.Options.IfNotNull(s => new Models.Settings(s)) ?? new Models.Settings();

			return new TicketCloseContextFiscal(descriptors)
			{
				Ticket = ticket,
				Name = Name
			};
		}

		/// <summary>
		/// Throws on null; options are copied into a new dictionary and a missing Ticket stays
		/// null.
		/// </summary>
		public static TicketCloseContextFiscalDto Create(TicketCloseContextFiscal fiscal)
		{
			if (fiscal == null)
				throw new ArgumentNullException(nameof(fiscal));

			var ticketDto = fiscal.Ticket.IfNotNull(TicketCloseContextFiscalTicketDto.Create);
			var optionsDto = fiscal.Options.ToDictionary();

			return new TicketCloseContextFiscalDto
			{
				Name = fiscal.Name,
				Ticket = ticketDto,
				Options = optionsDto
			};
		}
	}
}
