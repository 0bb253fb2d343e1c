namespace WellaLio.Core
{
    public static class IEKasaClientResponseExtensions
    {
        /// <summary>
        /// Throws if <paramref name="self"/> has <see cref="IEKasaClientResponse.Error"/> to indicate that request to garleLia was NOT successful.
        /// If response was successful, this method does nothing.
        /// </summary>
        public static void EnsureIsSuccessful(this IEKasaClientResponse self)
        {
            if (self == null)
            {
                throw new System.ArgumentNullException(nameof(self));
            }

            if (self.Error != null)
            {
                // Throws the stored exception object itself, so its stack trace restarts at this
                // throw site.
                throw self.Error;
            }
        }
    }
}
