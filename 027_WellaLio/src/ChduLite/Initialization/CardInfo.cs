/*
 * Describes a card whose identifier, used block count and last successful transaction start come
 * from the constructor, while every other property returns a fixed value. The write position and
 * highest used address are both derived from the used block count.
 */
#nullable enable
namespace ChduLite.Initialization
{
    using App.Transport;
    using Messages;

    /// <summary>
    /// The global qualifier is needed because the unqualified name CardStatus here resolves to the
    /// sibling ChduLite.Initialization.CardStatus.
    /// </summary>
    internal record CardInfo : global::App.Transport.CardStatus
    {
        private readonly ICardIdentifier cardId;
        private readonly int usedBlocksCount;
        private readonly BlockAddress? lastSuccessfulTransactionStartAddress;

        public CardInfo(uint cardId, int usedBlocksCount, BlockAddress? lastSuccessfulTransactionStartAddress)
        {
            // The raw numeric id is wrapped so callers only see the ICardIdentifier abstraction.
            this.cardId = new NumericCardIdentifier(cardId);
            this.usedBlocksCount = usedBlocksCount;
            this.lastSuccessfulTransactionStartAddress = lastSuccessfulTransactionStartAddress;
        }

        public string CustomizationIdentifier => Strings.Bu();

        public ICardIdentifier CardId => cardId;

        public BlockAddress WormSizeInBlocks => (BlockAddress)13631488u;

        /// <summary>
        /// Blocks fill from address zero, so the next free address equals the count, e.g. 5 used
        /// blocks give address 5.
        /// </summary>
        public BlockAddress NextWriteAddress => (BlockAddress)UsedBlocksCount;

        public int UsedBlocksCount => usedBlocksCount;

        public BlockAddress? MaxUsedAddress
        {
            get
            {
                if (UsedBlocksCount != 0)
                {
                    // With 5 used blocks this yields 4; an empty card has no used address, hence
                    // null.
                    return NextWriteAddress - (BlockAddress)1;
                }

                return null;
            }
        }

        public bool IsFused => true;

        public bool Has32BitPayload => true;

        public bool IsTransactionPending => false;

        public uint ReadableBlocksCount => 0u;

        public uint FirmwareVersion => 246u;

        /// <summary>
        /// Each read builds a fresh ChduLite.Initialization.CardStatus rather than sharing one
        /// instance.
        /// </summary>
        public ICardState CardState => new CardStatus();

        public BlockAddress? LastSuccessfulTransactionStartAddress => lastSuccessfulTransactionStartAddress;

        public uint LengthOfLastResponse => 0u;
    }
}
