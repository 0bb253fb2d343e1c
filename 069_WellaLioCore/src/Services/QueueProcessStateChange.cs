namespace WellaLio.Core.Services
{
    /// <summary>
    /// The queue processor's move from one state to another, raised by its StateChanged event.
    /// </summary>
    public sealed class QueueProcessStateChange
    {
        private readonly QueueProcessState _newState;
        private readonly QueueProcessState _oldState;

        public QueueProcessStateChange(QueueProcessState newState, QueueProcessState oldState)
        {
            _newState = newState;
            _oldState = oldState;
        }

        public QueueProcessState NewState => _newState;

        public QueueProcessState OldState => _oldState;
    }
}
