/*
 * Defines the option sets for the two ways a ticket can be delivered, print and email. Each
 * constructor hands its settings or string dictionary on to the TicketFormOptions base, and the
 * email set adds a recipient entry.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CyroRex.Collections;
using CyroRex.Data;
using CyroRex.Data.DomainModel;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class PrintTicketFormOptions : TicketFormOptions
    {
        public PrintTicketFormOptions()
        {
        }

        public PrintTicketFormOptions(Settings settings)
            :base(settings)
        {
        }

        public PrintTicketFormOptions(IDictionary<string, string> dict)
            :base(dict)
        {
        }
    }

    public sealed class EmailTicketFormOptions : TicketFormOptions
    {
        public EmailTicketFormOptions()
        {
        }

        public EmailTicketFormOptions(Settings settings)
            : base(settings)
        {
        }

        public EmailTicketFormOptions(IDictionary<string, string> dict)
            : base(dict)
        {
        }

        /// <summary>
        /// Kept under the key "To" in the base store, not in a field, so it travels with the
        /// settings or dictionary the options were built from.
        /// </summary>
        public string To
        {
            get { return this.GetAsOrDefault<string>("To"); }
            set { this.Set("To", value); }
        }
    }
}
