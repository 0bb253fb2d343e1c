/*
 * Immutable pair of the new and old RegisterRequestState, passed around as one value describing a
 * state transition.
 */
using WellaLio.Core.Data;
namespace WellaLio
{
	public sealed class RegisterRequestStateChange
	{
		readonly RegisterRequestState _newState, _oldState;

		public RegisterRequestStateChange( RegisterRequestState newState, RegisterRequestState oldState )
		{
			_newState = newState;
			_oldState = oldState;
		}

		public RegisterRequestState NewState => _newState;

		public RegisterRequestState OldState => _oldState;
	}
}
