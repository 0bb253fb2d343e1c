/*
 * Converts the GarleLia registration details of a closed ticket: ticket id, ticket form, form
 * options and online flag. ToModel rebuilds typed form options from the dictionary through
 * CreateTicketFormOptions, choosing the type by this instance's TicketForm. Create flattens the
 * options back into a dictionary.
 */
using CyroRex.Portos.Core.Models;
using System;
using System.Collections.Generic;

namespace CyroRex.Portos.Core.DTOs
{
    /// <summary>
    /// GarleLia registration details of a closed ticket.
    /// </summary>
    public sealed class TicketCloseInfoGarleLiaDto
    {
        public string TicketId { get; set; }

        public TicketForm TicketForm { get; set; }

        public Dictionary<string, string> TicketFormOptions { get; set; }

        public bool TicketIsOnline { get; set; }


        public TicketCloseInfoGarleLia ToModel()
        {
            // The options type follows this DTO's TicketForm property, not anything in the
            // dictionary.
            var ticketFormOptions = CreateTicketFormOptions(TicketFormOptions);
            return new TicketCloseInfoGarleLia()
            {
                TicketId = TicketId,

                TicketForm = TicketForm,
                TicketFormOptions = ticketFormOptions,

                TicketIsOnline = TicketIsOnline
            };
        }

        public static TicketCloseInfoGarleLiaDto Create(TicketCloseInfoGarleLia model)
        {
            // A missing model maps to null, matching the optional GarleLia property on the close
            // info.
            if (model is null)
            {
                return null;
            }

            // Null options stay null in the DTO; ToModel later turns that null into an empty
            // dictionary.
            var ticketFormOptions = model.TicketFormOptions?.ToDictionary();
            return new TicketCloseInfoGarleLiaDto()
            {
                TicketId = model.TicketId,

                TicketForm = model.TicketForm,
                TicketFormOptions = ticketFormOptions,

                TicketIsOnline = model.TicketIsOnline
            };
        }


        private TicketFormOptions CreateTicketFormOptions(Dictionary<string, string> options)
        {
            // A null dictionary is replaced by an empty one. For example, a Print ticket with no
            // options becomes a PrintTicketFormOptions over an empty dictionary.
            options = options ?? new Dictionary<string, string>();

            switch (TicketForm)
            {
                case TicketForm.Print:
                    return new PrintTicketFormOptions(options);

                case TicketForm.Email:
                    return new EmailTicketFormOptions(options);
            }

            // Any form other than Print or Email reaches this throw.
            throw new NotImplementedException();
        }
    }
}
