using System.Collections.Generic;
using CyroRex.Data;
using CyroRex.Portos.Core.Models.Primitives;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Represents ticket options.
    /// </summary>
    public abstract class TicketFormOptions : Settings, IDeepCloneable<TicketFormOptions>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TicketFormOptions"/> class.
        /// </summary>
        public TicketFormOptions()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TicketFormOptions"/> class.
        /// </summary>
        /// <param name="settings">Ticket settings.</param>
        public TicketFormOptions(Settings settings) : base(settings)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TicketFormOptions"/> class.
        /// </summary>
        /// <param name="dict">Dictionary containing key-value pairs.</param>
        public TicketFormOptions(IDictionary<string, string> dict) : base(dict)
        {
        }

        /// <summary>
        /// Gets ticket footer text.
        /// </summary>
        public ReceiptText FooterText
        {
            // FooterText is stored as a plain string under its property name, so it round-trips
            // through the same dictionary as other settings; the casts convert between ReceiptText
            // and that string.
            get => (ReceiptText)GetAsOrDefault<string>(nameof(FooterText));
            set => Set(nameof(FooterText), (string)value);
        }

        /// <summary>
        /// Deeply clones current instance.
        /// </summary>
        /// <returns>Cloned instance.</returns>
        TicketFormOptions IDeepCloneable<TicketFormOptions>.DeepClone()
        {
            // Explicit interface member that forwards to the abstract method, so each derived
            // options type supplies its own clone of the concrete type.
            return DeepCloneTicketFormOptions();
        }

        /// <summary>
        /// Deeply clones current instance of derived type.
        /// </summary>
        /// <returns>Cloned instance.</returns>
        internal abstract TicketFormOptions DeepCloneTicketFormOptions();
    }
}
