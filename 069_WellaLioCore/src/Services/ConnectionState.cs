/*
 * Defines two connection states and an immutable record of a transition from an old state to a new
 * one.
 */
namespace WellaLio.Core.Services
{
    public enum ConnectionState
    {
        Disconnected,
        Connected
    }

    public sealed class ConnectionStateChange
    {
        private readonly ConnectionState m_newState;
        private readonly ConnectionState m_oldState;

        /// <summary>
        /// The argument order is new state first, then old state.
        /// </summary>
        public ConnectionStateChange(ConnectionState newState, ConnectionState oldState)
        {
            m_newState = newState;
            m_oldState = oldState;
        }

        public ConnectionState NewState => m_newState;

        public ConnectionState OldState => m_oldState;
    }
}
