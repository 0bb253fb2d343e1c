/*
 * An immutable record of a register request state transition that holds the new and the old
 * RegisterRequestState.
 */
namespace WellaLio.Core.Data
{
    public sealed class RegisterRequestStateChange
    {
        private readonly RegisterRequestState _newState;
        private readonly RegisterRequestState _oldState;

        /// <summary>
        /// The new state comes first in the argument list and the old one second, so swapped
        /// arguments reverse the transition.
        /// </summary>
        public RegisterRequestStateChange(RegisterRequestState newState, RegisterRequestState oldState)
        {
            _newState = newState;
            _oldState = oldState;
        }

        public RegisterRequestState NewState => this._newState;
        public RegisterRequestState OldState => this._oldState;
    }
}
