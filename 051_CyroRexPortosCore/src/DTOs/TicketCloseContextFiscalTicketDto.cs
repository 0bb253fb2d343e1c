/*
 * Converts the fiscal ticket form, print or email, together with its string options. ToModel picks
 * the options type that matches Form. Create flattens the options into a dictionary and maps a
 * null ticket to null, which lets a fiscal context omit the ticket.
 */
using CyroRex.Portos.Core.Models;
using System;
using System.Collections.Generic;

namespace CyroRex.Portos.Core.DTOs
{
    public class TicketCloseContextFiscalTicketDto
    {
        public TicketForm Form { get; set; }

        public Dictionary<string, string> FormOptions { get; set; }



        public TicketCloseContextFiscalTicket ToModel()
        {
            TicketFormOptions options;

            // Form selects the options class: Print maps to PrintTicketFormOptions and Email to
            // EmailTicketFormOptions. Any other value throws, so a new form value needs its own
            // case here.
            switch (Form)
            {
                case TicketForm.Print:
                    // FormOptions is passed as it stands, which may be null. This method has no
                    // empty-dictionary fallback like the one in TicketCloseInfoGarleLiaDto.
                    options = new PrintTicketFormOptions(FormOptions);
                    break;

                case TicketForm.Email:
                    options = new EmailTicketFormOptions(FormOptions);
                    break;

                default:
                    throw new NotImplementedException($"Ticket form '{Form}' is not implemented.");
            }

            return new TicketCloseContextFiscalTicket(Form, options);
        }

        public static TicketCloseContextFiscalTicketDto Create(TicketCloseContextFiscalTicket ticket)
        {
            if (ticket is null)
            {
                // Null in, null out.
                return null;
            }

            var formOptions = ticket.FormOptions.ToDictionary();

            return new TicketCloseContextFiscalTicketDto
            {
                Form = ticket.Form,
                FormOptions = formOptions
            };
        }
    }
}
