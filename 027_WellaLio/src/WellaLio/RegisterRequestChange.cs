/*
 * Pairs a new and an old RegistrationRequest as one change value. Only code in this assembly can
 * create it, and consumers read both values without modifying them.
 */
using WellaLio.Core.Data;
namespace WellaLio
{
    public sealed class RegisterRequestChange
    {
        private readonly RegistrationRequest _newValue;
        private readonly RegistrationRequest _oldValue;

        /// <summary>
        /// Neither argument is checked, so either value may be null.
        /// </summary>
        internal RegisterRequestChange ( RegistrationRequest newValue, RegistrationRequest oldValue )
        {
            _newValue = newValue;
            _oldValue = oldValue;
        }

        public RegistrationRequest NewValue => _newValue;

        public RegistrationRequest OldValue => _oldValue;
    }
}
