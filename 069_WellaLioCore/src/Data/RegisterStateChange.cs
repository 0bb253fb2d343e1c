/*
 * Records a register's state transition as an immutable pair of new and old states.
 */
namespace WellaLio.Core.Data
{
    public sealed class RegisterStateChange
    {
        private readonly RegisterState _newState;
        private readonly RegisterState _oldState;

        /// <summary>
        /// The new state comes first here, then the old one.
        /// </summary>
        public RegisterStateChange(RegisterState newState, RegisterState oldState)
        {
            _newState = newState;
            _oldState = oldState;
        }

        public RegisterState NewState => _newState;

        public RegisterState OldState => _oldState;
    }
}
