/*
 * Carries what closing a ticket needs besides the ticket itself: the employee and a fiscal part
 * holding a name, settings and an optional print or email delivery form. Parameterless
 * constructors chain to ones that build default parts, so Fiscal and Options are never null.
 * Storno creation fills Employee and Fiscal.Name.
 */
using System;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class TicketCloseContext
    {
        public TicketCloseContext() 
            : this(new TicketCloseContextFiscal())
        {
        }
        
        public TicketCloseContext(TicketCloseContextFiscal fiscal)
        {
            this.Fiscal = fiscal ?? throw new ArgumentNullException("fiscal");
        }

        public TicketCloseContextFiscal Fiscal { get; }

        public UserInfo Employee { get; set; }
    }

    public class TicketCloseContextFiscal
    {
        public TicketCloseContextFiscal()
            : this(new Settings())
        {
        }

        public TicketCloseContextFiscal(Settings options)
        {
            this.Options = options ?? throw new ArgumentNullException("options");
        }

        public string Name { get; set; }

        /// <summary>
        /// Left null unless assigned; unlike Options it gets no default.
        /// </summary>
        public TicketCloseContextFiscalTicket Ticket { get; set; }

        public Settings Options { get; }
    }

    public class TicketCloseContextFiscalTicket
    {
        public TicketCloseContextFiscalTicket()
            : this(new PrintTicketFormOptions())
        {
        }

        public TicketCloseContextFiscalTicket(PrintTicketFormOptions options)
            : this(TicketForm.Print, options)
        {
        }

        public TicketCloseContextFiscalTicket(EmailTicketFormOptions options)
            : this(TicketForm.Email, options)
        {
        }

        /// <summary>
        /// Internal so that Form always matches the options type: the public constructors pair
        /// print options with Print and email options with Email.
        /// </summary>
        internal TicketCloseContextFiscalTicket(TicketForm form, TicketFormOptions options)
        {
            this.Form = form;
            this.FormOptions = options ?? throw new ArgumentNullException("options");
        }

        public TicketForm Form { get; }
        public TicketFormOptions FormOptions { get; }
    }
}
