/*
 * An immutable record of a repository connection state transition that holds the new state and the
 * old state.
 */
namespace WellaLio.Core.Data
{
    public sealed class RecordRepositoryConnectionStateChange
    {
        private readonly RecordRepositoryConnectionState _newState;
        private readonly RecordRepositoryConnectionState _oldState;

        /// <summary>
        /// The new state comes before the old one in the argument list, so swapping the arguments
        /// silently reverses the reported transition.
        /// </summary>
        public RecordRepositoryConnectionStateChange(RecordRepositoryConnectionState newState, RecordRepositoryConnectionState oldState)
        {
            _newState = newState;
            _oldState = oldState;
        }

        public RecordRepositoryConnectionState NewState => this._newState;
        public RecordRepositoryConnectionState OldState => this._oldState;
    }
}
