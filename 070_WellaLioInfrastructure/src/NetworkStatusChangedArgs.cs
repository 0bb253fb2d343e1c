using System;

namespace WellaLio.Infrastructure
{
    /// <summary>
    /// Hodnota udáva aktuálny stav siete.
    /// </summary>
    public class NetworkStatusChangedArgs : EventArgs
    {
        /// <summary>
        /// Indikuje dostupnosť siete.
        /// </summary>
        /// <param name="isAvailable">Hodnota <see langword="true"/> ak sieť je dostupná; inak hodnota <see langword="false"/>.</param>
        public NetworkStatusChangedArgs(bool isAvailable)
        {
            // The property is get-only, so a handler sees the network state as it was when the
            // event was raised.
            IsAvailable = isAvailable;
        }

        /// <summary>
        /// Indikuje dostupnosť siete.
        /// </summary>
        public bool IsAvailable { get; }
    }
}
