/*
 * Describes the delivery form of a closed ticket together with its options. The public
 * constructors tie the form to the options type, so print options give TicketForm.Print and email
 * options give TicketForm.Email and outside code cannot mismatch them; the internal constructor
 * accepts any pair but still rejects null options.
 */
using System;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Interfaces
{
    public class FiscalDeviceCloseTicketContextTicket
    {
        public FiscalDeviceCloseTicketContextTicket(PrintTicketFormOptions formOptions)
            : this(TicketForm.Print, formOptions)
        {
        }

        public FiscalDeviceCloseTicketContextTicket(EmailTicketFormOptions formOptions)
            : this(TicketForm.Email, formOptions)
        {
        }

        internal FiscalDeviceCloseTicketContextTicket(TicketForm form, TicketFormOptions formOptions)
        {
            this.Form = form;
            this.FormOptions = formOptions ?? throw new ArgumentNullException(nameof(formOptions));
        }

        public TicketForm Form { get; }
        public TicketFormOptions FormOptions { get; }
    }
}
