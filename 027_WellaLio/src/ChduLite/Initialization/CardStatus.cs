/*
 * Reports a fixed card state: authenticated, PIN protection off, zero PIN retries, one reset left
 * and CD-ROM address zero.
 */
#nullable enable
namespace ChduLite.Initialization
{
    using App.Transport;

    internal record CardStatus : ICardState
    {
        public bool IsAuthenticated => true;

        public int PinRetryCount => 0;

        public int NumOfResetsLeft => 1;

        public int CdRomAddress => 0;

        public bool IsPinProtectionEnabled => false;
    }
}
