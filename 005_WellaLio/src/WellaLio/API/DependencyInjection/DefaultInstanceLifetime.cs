using System;

namespace WellaLio.API.DependencyInjection
{
    /// <summary>
    /// The lifetime of an instance that its owner reports through the setter this object hands back.
    /// </summary>
    public sealed class DefaultInstanceLifetime<T> : IInstanceLifetime<T>
    {
        public DefaultInstanceLifetime(ref Action<InstanceLifetimeState> stateSetter)
        {
            stateSetter = SetState;
        }

        public event Action<InstanceLifetimeState>? StateChanged;

        public InstanceLifetimeState State { get; private set; }

        private void SetState(InstanceLifetimeState state)
        {
            State = state;
            StateChanged?.Invoke(state);
        }
    }
}
