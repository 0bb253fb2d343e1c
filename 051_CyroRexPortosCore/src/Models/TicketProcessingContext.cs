/*
 * Describes how a ticket is to be closed: a required fiscal part and an optional employee. The
 * fiscal part has a non-blank name, a Settings object and ticket output options. When no Settings
 * is given a new one is created, and the output options default to printing. The public
 * TicketCloseContextFiscalTicket constructors pair each form with its option class, Print with
 * PrintTicketFormOptions and Email with EmailTicketFormOptions, so Form and FormOptions agree.
 * Only the internal constructor takes the two separately, and it rejects null options.
 */
using System;

namespace CyroRex.Portos.Core.Models
{
    public sealed class TicketCloseContext
    {
        public TicketCloseContext(TicketCloseContextFiscal fiscal, UserInfo? employee = null)
        {
            Fiscal = fiscal ?? throw new ArgumentNullException(nameof(fiscal));
            Employee = employee;
        }

        public TicketCloseContextFiscal Fiscal { get; }

        public UserInfo? Employee { get; }
    }

    public class TicketCloseContextFiscal
    {
        public TicketCloseContextFiscal(string name, Settings? options = null)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException($"'{nameof(name)}' cannot be null or whitespace.", nameof(name));
            }

            Name = name;
            Options = options ?? new Settings();
            Ticket = new TicketCloseContextFiscalTicket();
        }

        public string Name { get; set; }

        public TicketCloseContextFiscalTicket Ticket { get; set; }

        public Settings Options { get; }
    }

    public class TicketCloseContextFiscalTicket
    {
        public TicketCloseContextFiscalTicket()
            : this(new PrintTicketFormOptions())
        { }
        
        public TicketCloseContextFiscalTicket(PrintTicketFormOptions options)
            : this(TicketForm.Print, options)
        { }

        public TicketCloseContextFiscalTicket(EmailTicketFormOptions options)
            : this(TicketForm.Email, options)
        { }

        internal TicketCloseContextFiscalTicket(TicketForm form, TicketFormOptions options)
        {
            Form = form;
            FormOptions = options ?? throw new ArgumentNullException(nameof(options));
        }

        public TicketForm Form { get; }

        public TicketFormOptions FormOptions { get; }
    }
}
