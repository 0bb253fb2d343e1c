/*
 * Converts fiscal close settings: a name, an optional ticket description and string key/value
 * options. ToModel wraps the options in Models.Settings and sets Ticket only when one was given.
 * Create turns the settings back into a dictionary and converts the ticket through
 * TicketCloseContextFiscalTicketDto.Create, which maps a missing ticket to null.
 */
using CyroRex.Portos.Core.Models;
using System;
using System.Collections.Generic;

namespace CyroRex.Portos.Core.DTOs
{
    public class TicketCloseContextFiscalDto
    {
        public string Name { get; set; }

        public TicketCloseContextFiscalTicketDto Ticket { get; set; }

        public Dictionary<string, string> Options { get; set; }


        public TicketCloseContextFiscal ToModel()
        {
            var ticket = Ticket?.ToModel();

            // A null dictionary becomes an empty Settings, so the model always receives an options
            // object.
            var options = Options is null ? new Models.Settings() : new Models.Settings(Options);

            var fiscal = new TicketCloseContextFiscal(Name, options);
            // Ticket is assigned only when present; otherwise the model keeps whatever value its
            // constructor set.
            if (ticket != null)
            {
                fiscal.Ticket = ticket;
            }

            return fiscal;
        }

        public static TicketCloseContextFiscalDto Create(TicketCloseContextFiscal fiscal)
        {
            if (fiscal is null)
            {
                throw new ArgumentNullException(nameof(fiscal));
            }

            var ticket = TicketCloseContextFiscalTicketDto.Create(fiscal.Ticket);
            // Options is dereferenced directly, so the model must carry a settings object.
            var options = fiscal.Options.ToDictionary();

            return new TicketCloseContextFiscalDto()
            {
                Name = fiscal.Name,
                Ticket = ticket,
                Options = options
            };
        }
    }
}
