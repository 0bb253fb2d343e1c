/*
 * Carries one connection status transition as an immutable pair of the status after the change and
 * the status before it.
 */
namespace App.Transport
{
    internal sealed class StateChange
    {
        private readonly ConnectionStatus newState;
        private readonly ConnectionStatus oldState;

        public StateChange(ConnectionStatus newState, ConnectionStatus oldState)
        {
            this.newState = newState;
            this.oldState = oldState;
        }

        public ConnectionStatus NewState => newState;

        public ConnectionStatus OldState => oldState;
    }
}
