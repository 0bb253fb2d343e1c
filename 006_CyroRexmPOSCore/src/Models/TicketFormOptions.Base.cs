/*
 * Abstract settings base for ticket form options, whose constructors forward to the matching
 * Settings constructors. FooterText is stored as a plain string under its own property name and
 * cast to and from ReceiptText on each access.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models.Primitives;

namespace CyroRex.mPOS.Core.Models
{
    public abstract class TicketFormOptions
        :Settings
    {
        public TicketFormOptions ()
        { }

        public TicketFormOptions (Settings settings)
            : base (settings)
        { }

        public TicketFormOptions (IDictionary<string, string> dict)
            : base (dict)
        { }

        [DataType (DataType.MultilineText)]
        public ReceiptText FooterText
        {
            get => ( ReceiptText )GetAsOrDefault <string> ( nameof( FooterText ) );
            set => Set <string> ( nameof( FooterText ), ( string )value );
        }
    }
}
