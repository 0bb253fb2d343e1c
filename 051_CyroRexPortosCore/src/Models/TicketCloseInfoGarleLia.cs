namespace CyroRex.Portos.Core.Models
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.Serialization;

    /// <summary>Class providing information about the fiscalization of the ticket for GarleLia fiscal device.</summary>
    [DataContract(Name = "ISalesDataClosedFiscalType", Namespace = "")]
    public class TicketCloseInfoGarleLia
    {
        /// <summary>
        /// Parameterless creation stays inside the assembly, where the internal setters can fill
        /// the instance.
        /// </summary>
        internal TicketCloseInfoGarleLia()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="TicketCloseInfoGarleLia"/> class. </summary>
        /// <param name="context">The context.</param>
        public TicketCloseInfoGarleLia(TicketCloseInfoGarleLia context)
        {
            // A null source is rejected before any field is read.
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            TicketId = context.TicketId;
            TicketForm = context.TicketForm;
            // The options are cloned through DeepCloneTicketFormOptions, so the copy does not hold
            // the source's options instance; null stays null.
            TicketFormOptions = context.TicketFormOptions?.DeepCloneTicketFormOptions();
            TicketIsOnline = context.TicketIsOnline;
        }

        /// <summary>Initializes a new instance of the <see cref="TicketCloseInfoGarleLia"/> class. </summary>
        /// <param name="closeInfo">The context.</param>
        public TicketCloseInfoGarleLia(IFiscalClosedRecordInfo closeInfo)
        {
            if (closeInfo is null)
            {
                throw new ArgumentNullException(nameof(closeInfo));
            }

            TicketForm = closeInfo.TicketForm;
            // The options are assigned from the record as given, without the
            // DeepCloneTicketFormOptions call that the copy constructor uses.
            TicketFormOptions = closeInfo.TicketFormOptions;
            TicketId = closeInfo.TicketId;
            TicketIsOnline = closeInfo.TicketIsOnline;
        }
        /// <summary>Gets the id of the ticket.</summary>
        [DataMember(EmitDefaultValue = true)]
        public string TicketId { get; internal set; }

        /// <summary>Gets a value indicating whether the ticket is sent online to the information system of the Tax Administration.</summary>
        [DataMember(EmitDefaultValue = true)]
        public bool TicketIsOnline { get; internal set; }

        /// <summary>Gets the form of the ticket.</summary>
        [DataMember(EmitDefaultValue = true)]
        public TicketForm TicketForm { get; internal set; }

        /// <summary>Gets the form options of the ticket.</summary>
        [DataMember(EmitDefaultValue = true)]
        public TicketFormOptions? TicketFormOptions { get; internal set; }

        /// <summary>Returns a new <see cref="TicketCloseInfoGarleLia"/> that is a deep clone of this instance.</summary>
        public TicketCloseInfoGarleLia DeepClone()
            => new TicketCloseInfoGarleLia(this);

        /// <inheritdoc/>
        [SuppressMessage("Microsoft.Design", "CA1065:Do not raise exceptions in unexpected locations", Justification = "Standard.")]
        public override int GetHashCode()
            => unchecked((((((((((unchecked((int)2166136261) * 16777619) ^ TicketForm.GetHashCode()) * 16777619)
                ^ TicketFormOptions?.GetHashCode()) ?? 0) * 16777619)
                ^ TicketId?.GetHashCode()) ?? 0) * 16777619)
                ^ TicketIsOnline.GetHashCode());

        /// <inheritdoc/>
        public override bool Equals(object obj)
            => Equals(obj as TicketCloseInfoGarleLia);

        /// <inheritdoc/>
        public bool Equals(TicketCloseInfoGarleLia other)
            => Equals(this, other);

        /// <summary>Determines whether the specified instances of <see cref="TicketCloseInfoGarleLia"/> are equal.</summary>
        /// <param name="first">The first.</param>
        /// <param name="second">The second.</param>
        public static bool Equals(TicketCloseInfoGarleLia first, TicketCloseInfoGarleLia second)
        {
            // The same reference, including both being null, is equal without comparing fields.
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            // Exactly one side is null here, which is never equal.
            if (first is null || second is null)
            {
                return false;
            }

            // All four fields must match; TicketId uses string equality, so two null ids are
            // equal.
            return first.TicketId == second.TicketId
                && first.TicketForm == second.TicketForm
                && first.TicketFormOptions == second.TicketFormOptions
                && first.TicketIsOnline == second.TicketIsOnline;
        }
    }
}
