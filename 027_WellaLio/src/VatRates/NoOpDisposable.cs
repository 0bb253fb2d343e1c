namespace VatRates
{
    using System;

    /// <summary>
    /// <para lang="cs">Disposable objekt, který při uvolnění nic neprovádí</para>
    /// <para lang="en">Disposable object that does nothing when disposed</para>
    /// </summary>
    internal sealed class NoOpDisposable
        : IDisposable
    {
        /// <summary>
        /// <para lang="cs">Sdílená instance</para>
        /// <para lang="en">Shared instance</para>
        /// </summary>
        private static readonly NoOpDisposable _instance = new();

        /// <summary>
        /// <para lang="cs">Sdílená instance</para>
        /// <para lang="en">Shared instance</para>
        /// </summary>
        public static NoOpDisposable Instance
        {
            get
            {
                // There is one stateless shared instance, so it can be handed to any number of
                // callers and disposed repeatedly without effect.
                return _instance;
            }
        }

        /// <summary>
        /// <para lang="cs">Uvolnění použitých prostředků</para>
        /// <para lang="en">Freeing up resources</para>
        /// </summary>
        public void Dispose()
        {
        }
    }
}
