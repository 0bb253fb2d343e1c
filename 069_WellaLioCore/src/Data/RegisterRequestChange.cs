/*
 * An immutable pair of the new and old RegistrationRequest for a change; only code in this
 * assembly can create one.
 */
namespace WellaLio.Core.Data
{
    public sealed class RegisterRequestChange
    {
        private readonly RegistrationRequest _newValue;
        private readonly RegistrationRequest _oldValue;

        /// <summary>
        /// Either value may be null because no check is made.
        /// </summary>
        internal RegisterRequestChange(RegistrationRequest newValue, RegistrationRequest oldValue)
        {
            _newValue = newValue;
            _oldValue = oldValue;
        }

        public RegistrationRequest NewValue => this._newValue;
        public RegistrationRequest OldValue => this._oldValue;
    }
}
