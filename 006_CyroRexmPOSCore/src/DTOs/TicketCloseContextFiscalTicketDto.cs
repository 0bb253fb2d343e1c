/*
 * Converts ticket printing preferences between the model and the transfer form. It turns the
 * FormOptions dictionary into an options object whose class matches the chosen form.
 */
using System;
using System.Collections.Generic;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
	public class TicketCloseContextFiscalTicketDto
	{
		/// <summary>
		/// Gets or sets ticket preferred form.
		/// </summary>
		public TicketForm Form { get; set; }

		/// <summary>
		/// Gets or sets custom form settings and options.
		/// </summary>
		public Dictionary<string, string> FormOptions { get; set; }

		public TicketCloseContextFiscalTicket ToModel()
		{
			var options = default(TicketFormOptions);

			// Print uses PrintTicketFormOptions and Email uses EmailTicketFormOptions, both built
			// from the same FormOptions dictionary. Any other form value throws
			// NotImplementedException, so each new form needs a case here.
			switch (this.Form)
			{
				case TicketForm.Print:
					options = new PrintTicketFormOptions(this.FormOptions);
					break;
				case TicketForm.Email:
					options = new EmailTicketFormOptions(this.FormOptions);
					break;
				default:
					throw new NotImplementedException($"Ticket form '{this.Form}' is not implemented.");
			}

			return new TicketCloseContextFiscalTicket(this.Form, options);
		}

		public static TicketCloseContextFiscalTicketDto Create(TicketCloseContextFiscalTicket ticket)
		{
			var optionsDto = ticket.FormOptions.ToDictionary();

			return new TicketCloseContextFiscalTicketDto
			{
				Form = ticket.Form,
				FormOptions = optionsDto
			};
		}
	}
}
