/*
 * Option bags for the two ticket output forms, email and print, both built on TicketFormOptions.
 * Each can be created empty, from Settings, or from a string dictionary. The email options add a
 * To value stored under its own property name. Each DeepClone builds a new instance of the same
 * class from this one through the Settings constructor, and DeepCloneTicketFormOptions lets code
 * holding only the base type get a clone of the right subclass.
 */
using System.Collections.Generic;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
    public sealed class EmailTicketFormOptions : TicketFormOptions, IDeepCloneable<EmailTicketFormOptions>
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

        public string? To
        {
            get => GetAsOrDefault<string>(nameof(To));
            set => Set(nameof(To), value);
        }

        internal override TicketFormOptions DeepCloneTicketFormOptions()
        {
            return DeepClone();
        }

        public EmailTicketFormOptions DeepClone() => new EmailTicketFormOptions((Settings)this);
    }

    public sealed class PrintTicketFormOptions : TicketFormOptions, IDeepCloneable<PrintTicketFormOptions>
    {
        public PrintTicketFormOptions()
        {
        }

        public PrintTicketFormOptions(Settings settings)
            :base(settings)
        {
        }

        public PrintTicketFormOptions(IDictionary<string, string> dict)
            : base(dict)
        {
        }

        internal override TicketFormOptions DeepCloneTicketFormOptions()
        {
            return DeepClone();
        }

        public PrintTicketFormOptions DeepClone() => new PrintTicketFormOptions((Settings)this);
    }
}
